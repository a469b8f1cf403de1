namespace TalmeRen.Animation.Enumerates
{
    /// <summary>
    /// 动画效果枚举
    /// </summary>
    public enum AnimationEffect
    {
        /// <summary>
        /// 动画效果无效
        /// </summary>
        None = -1,

		/// <summary>
		/// 渐显
		/// </summary>
		FadeIn=0,

		/// <summary>
		/// 擦入
		/// </summary>
		WipeIn,

		/// <summary>
		/// 飞入
		/// </summary>
		MoveIn,

		/// <summary>
		/// 浮入
		/// </summary>
		EmergeIn,

		/// <summary>
		/// 放大
		/// </summary>
		ScaleIn,

		/// <summary>
		/// 百叶窗
		/// </summary>
		LineIn,

		/// <summary>
		/// 浮动
		/// </summary>
		FallIn,

		/// <summary>
		/// 涟漪
		/// </summary>
		RipplesIn,

		/// <summary>
		/// 跳跃
		/// </summary>
		JumpIn,

		/// <summary>
		/// 自定义
		/// </summary>
		Custom,

		/// <summary>
		/// 路径
		/// </summary>
		Path,

        /// <summary>
        /// 闪烁
        /// </summary>
        Twinkle,

        /// <summary>
        /// 晃动
        /// </summary>
        Shake,

        /// <summary>
        /// 心跳
        /// </summary>
        Heartbeat,

        /// <summary>
        /// 弹跳
        /// </summary>
        Bounce,

        /// <summary>
        /// 波浪
        /// </summary>
        Wave,

        /// <summary>
        /// 渐变
        /// </summary>
        FadeOut,

         /// <summary>
		/// 擦出
		/// </summary>
		WipeOut,

		/// <summary>
		/// 飞出
		/// </summary>
		MoveOut,

		/// <summary>
		/// 浮出
		/// </summary>
		EmergeOut,

		/// <summary>
		/// 收缩
		/// </summary>
		ScaleOut,

		/// <summary>
		/// 百叶窗
		/// </summary>
		LineOut,

		/// <summary>
		/// 浮动
		/// </summary>
		FallOut,

		/// <summary>
		/// 涟漪
		/// </summary>
		RipplesOut,

		/// <summary>
		/// 跳跃
		/// </summary>
		JumpOut,

        /// <summary>
        /// 页面无动画
        /// </summary>
        PageNone,

        /// <summary>
        /// 页面淡入
        /// </summary>
        PageFadeIn,

        /// <summary>
        /// 页面推入
        /// </summary>
        PageMoveIn,

		/// <summary>
		/// 页面圆形
		/// </summary>
		PageCircular,

		/// <summary>
		/// 页面擦除
		/// </summary>
		PageErase,

		/// <summary>
		/// 页面百叶窗
		/// </summary>
		PageLineIn,

		/// <summary>
		/// 页面幕布
		/// </summary>
		PageDissolutionIn,

		/// <summary>
		/// 页面水波
		/// </summary>
		PageSpokes,

        /// <summary>
        /// 回旋
        /// </summary>
        RotateIn,

        /// <summary>
        /// 回旋
        /// </summary>
        RotateOut,

        DesktopShrink = 35,
        ScaleY = 36,
        // Names the designer and its panels use; each maps to an effect with the same Begin overload and settings.
        WheelInOut = PageSpokes,
        WormholeInOut = PageCircular,
        ExplosionInOut = PageDissolutionIn,
        RoomInOut = PageFadeIn,
        TimelineInOut = PageErase,
        FileFlow = PageMoveIn,
        ShrinkBounce = PageLineIn,
        Split = MoveIn,
        DesktopSplit = MoveOut,
        Wipe = EmergeIn,
        DesktopWipe = EmergeOut,
        Fly = WipeIn,
        DesktopFly = WipeOut,
        Patterns = JumpIn,
        DesktopPatterns = JumpOut,
        Expand = EmergeOut,
        Cross = MoveOut,
        RotationIn = JumpIn,
        RotationOut = JumpOut,
        Cycle = Custom,
        Flash1 = Path,
        CustomMotion = Custom,
        PathMotion = Path,
        PathCustom = Path,
        MoveTo = Path,
        ReferenceLine = Custom,
        CustomAnimation = Custom,
        CustomSpin = Custom,
        CustomCurve = Path,
        Grow = LineIn,
        DesktopGrow = LineOut,
        Swivel = Shake,
        DesktopSwivel = Twinkle,
        Teeter = Bounce,
        Pulse = Heartbeat,
        Appear = FadeIn,
        Disappear = FadeOut,
        DesktopAppear = FallIn,
        DesktopDisappear = FallOut,
        Zoom = ScaleIn,
        Shrink = ScaleOut,
        Spin = RotateOut,
        DesktopSpin = RotateIn,
        Spivot = RipplesIn,
        DesktopSpivot = RipplesOut,
        DesktopZoom = Wave,
        Fade = FadeOut,
        ZoomAndRotate = RotateIn,
        FadeAndZoom = FallIn,
        Flash = Shake,
        Blink = Twinkle,
        Hue = Heartbeat,
        Thin = ScaleOut,
        FadeOne = RipplesIn,
        FadeTwo = RipplesOut,
        FadeThree = FallOut,
        FlyInExitOne = WipeIn,
        FigFourForm = Bounce,
        FigFourFormChange = WipeOut,
        FlyInFromLeft = MoveIn,
        FlyInFromRight = JumpIn,
        FlyInFromTop = FallIn,
        FlyInFromBottom = EmergeIn,
        BlindsLeftAndRight = LineIn,
        BlindsUpAndDown = RipplesIn,
        ScaleX = ScaleIn,
        GrowAndTurnSegoe = RotateIn,
        Hide = FadeOut,
        InverseColors = Twinkle,
        Play = Wave,
        Switchover = MoveOut,
        TurnedOver = JumpOut,
        PendulumRight = Bounce,
        NoAnimation = None,
        VerticalCurtain = WipeOut,
    }
}
