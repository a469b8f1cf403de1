/*
 * Enumerations shared across the program: element kinds, editing and history actions, pen and
 * selection tools, startup modes, styles, file kinds and window message codes. Most of them end
 * with aliases, which are extra names bound to an earlier member's value. An alias and its member
 * compare equal and cannot be told apart once stored. Enums without explicit numbers count up from
 * zero in declaration order, so inserting a member shifts every later value. ToolsType alone
 * carries Description attributes and names EnumDescriptionTypeConverter for its display text.
 */
using TalmeRen.Enumerates.EnumBinding;
using System.ComponentModel;

namespace TalmeRen.Enumerates
{
    /// <summary>
    /// 箭头样式
    /// </summary>
    public enum SWArrowStyle
    {
        /// <summary>
        /// 空白
        /// </summary>
        NULL = 0,
        /// <summary>
        /// 实心尾
        /// </summary>
        SolidEnd = 1,
        /// <summary>
        /// 实心头
        /// </summary>
        SolidStart = 2,
        /// <summary>
        ///  实心头+尾
        /// </summary>
        SolidBoth = 3,
        /// <summary>
        /// 空心尾
        /// </summary>
        HollowEnd = 4,
        /// <summary>
        /// 空心头
        /// </summary>
        HollowStart = 5,
        /// <summary>
        ///  空心头+尾
        /// </summary>
        HollowBoth = 6,
        /// <summary>
        /// 矩形尾
        /// </summary>
        RectEnd = 7,
        /// <summary>
        /// 矩形头
        /// </summary>
        RectStart = 8,
        /// <summary>
        /// 矩形头+尾
        /// </summary>
        RectBoth = 9,
        /// <summary>
        /// 圆头
        /// </summary>
        CircleStart = 10,
        /// <summary>
        /// 圆头+尾
        /// </summary>
        CircleBoth = 11,
        /// <summary>
        /// 垂直横线头
        /// </summary>
        VerticalLineStart = 12,
        /// <summary>
        /// 垂直横线头尾
        /// </summary>
        VerticalLineBoth = 13,
        /// <summary>
        /// UnDifine and its alias Error are the only negative value in this enum. Enum.GetValues
        /// sorts by unsigned magnitude, and -1 read as unsigned is the largest, so the listing runs
        /// NULL, SolidEnd … RightSemicircle and ends with UnDifine.
        /// </summary>
        UnDifine = -1,
        /// <summary>
        /// These two carry explicit numbers that continue after VerticalLineBoth (13). Without the
        /// numbers they would follow UnDifine and take -1 + 1 = 0 and then 1, the same values as
        /// NULL and SolidEnd.
        /// </summary>
        LeftSemicircle = 14,
        RightSemicircle = 15,
        // Names other parts use for the members above.
        None = NULL,
        /// <summary>
        /// None, NONE, Single and Line all equal NULL (0), which is also default(SWArrowStyle), so
        /// an unset field of this type reads as NULL. None and NONE are two names that differ only
        /// in letter case.
        /// </summary>
        NONE = NULL,
        Single = NULL,
        Line = NULL,
        Error = UnDifine,
        /// <summary>
        /// Arrow and JianTouBlackEnd equal SolidEnd (1), JianTouBlackBegin equals SolidStart (2)
        /// and Double equals SolidBoth (3). A test against any of these names matches all values
        /// stored under the others.
        /// </summary>
        Arrow = SolidEnd,
        JianTouBlackEnd = SolidEnd,
        JianTouBlackBegin = SolidStart,
        Double = SolidBoth,
        HollowArrow = HollowEnd,
        /// <summary>
        /// Triangle and HollowArrow both equal HollowEnd (4), EmtyHeaderArrow is HollowStart (5),
        /// Type2 is HollowBoth (6) and Diamond is RectEnd (7).
        /// </summary>
        Triangle = HollowEnd,
        EmtyHeaderArrow = HollowStart,
        Type2 = HollowBoth,
        Diamond = RectEnd,
        /// <summary>
        /// Dot and NotJianTouStart both equal CircleStart (10), and NotJianTouEnd is CircleBoth
        /// (11). So NotJianTouStart == Dot is true.
        /// </summary>
        Dot = CircleStart,
        NotJianTouStart = CircleStart,
        NotJianTouEnd = CircleBoth,
    }

    /// <summary>
    ///字体特效类别
    /// </summary>
    public enum SWArtStyle
    {
        /// <summary>
        /// Each StyleN holds the value N, and None is 0 and the default. The numbers are explicit,
        /// so reordering these lines would not change any value.
        /// </summary>
        None = 0,
        Style1 = 1,
        Style2 = 2,
        Style3 = 3,
        Style4 = 4,
        Style5 = 5,
        Style6 = 6,
        Style7 = 7,
        Style8 = 8,
        Style9 = 9,
        // Names other parts use for the members above.
        ArtStyleNull = None,
        /// <summary>
        /// ArtStyleN equals StyleN for every digit, and ArtStyleNull equals None. For example,
        /// ArtStyle7 is 7.
        /// </summary>
        ArtStyle1 = Style1,
        ArtStyle2 = Style2,
        ArtStyle3 = Style3,
        ArtStyle4 = Style4,
        ArtStyle5 = Style5,
        ArtStyle6 = Style6,
        ArtStyle7 = Style7,
        ArtStyle8 = Style8,
        ArtStyle9 = Style9,
        /// <summary>
        /// The descriptive aliases take Style1 to Style9 in order. The three Outline names are 1 to
        /// 3, the three ShadowArt names 4 to 6 and the three InvertedArts names 7 to 9, so
        /// InvertedArtsDaoZhong is 9.
        /// </summary>
        Outline111Arts = Style1,
        Outline123Arts = Style2,
        OutlineArts = Style3,
        ShadowArt111SA = Style4,
        ShadowArt123SA = Style5,
        ShadowArtSA = Style6,
        InvertedArtsDaoQing = Style7,
        InvertedArtsDaoRong = Style8,
        InvertedArtsDaoZhong = Style9,
    }

    /// <summary>
    /// 背景图片类型
    /// </summary>
    public enum SWBackgroundType
    {
        /// <summary>
        /// The values are explicit, 0 to 4. Image is 0 and so the default, which means a background
        /// left unset reads as Image and as each of its aliases.
        /// </summary>
        Image = 0,      // 图片背景
        Brush = 1,      // 颜色背景
        Resource = 2,   // 平台背景,拟具备背景切换功能
        Gradient = 3,// 渐变色方式
        SvgName = 4,   // 平铺背景的衍生实现类型，对应的是ImageBackgroundSvg
        // Names other parts use for the members above.
        Custom = Image,
        ImageBackground = Image,
        Picture = Image,
        StaticImage = Image,
        本地图片 = Image,
        /// <summary>
        /// Color, Pure, Solid, SolidColor, BrushBackground and 纯色 all equal Brush (1). Code testing
        /// for Solid therefore also matches a value stored as Color.
        /// </summary>
        BrushBackground = Brush,
        Color = Brush,
        Pure = Brush,
        Solid = Brush,
        SolidColor = Brush,
        纯色 = Brush,
        /// <summary>
        /// UrlBackground, Theme and 资源图库 equal Resource (2). GradientBackground, GradientBrush and
        /// 渐变 equal Gradient (3). Svg equals SvgName (4).
        /// </summary>
        UrlBackground = Resource,
        Theme = Resource,
        资源图库 = Resource,
        GradientBackground = Gradient,
        GradientBrush = Gradient,
        渐变 = Gradient,
        Svg = SvgName,
    }

    /// <summary>
    /// 树状图节点样式
    /// </summary>
    public enum SWBranchStyle
    {
        /// <summary>
        /// Implicit values 0 to 3 in declaration order, with Style1 as the default.
        /// </summary>
        Style1,//树状开始，从内部锚点的右边节点开始
        Style2,//图形开始，从内部锚点的右边节点开始
        Style3,//树状开始，从内部锚点的左边节点开始
        Style4,//图形开始，从内部锚点的左边节点开始
        // Names other parts use for the members above.
        Line = Style1,
        /// <summary>
        /// Each alias takes the value of its StyleN in turn. Line (above) is 0, RoundedCornerLine
        /// 1, CurveLine 2 and CurveLine1 3.
        /// </summary>
        RoundedCornerLine = Style2,
        CurveLine = Style3,
        CurveLine1 = Style4,
    }

    /// <summary>
    /// 图表类型
    /// </summary>
    public enum SWChartType
    {
        /// <summary>
        /// Column is 0 and the default, Lines is 1 and Pie is 2.
        /// </summary>
        Column,  // 条形图
        Lines,   // 折线图
        Pie,     // 饼图
        // Names other parts use for the members above.
        Bar = Column,
        /// <summary>
        /// Line (singular) is the same value as Lines, so the two names are interchangeable. Bar
        /// aliases Column and Pole aliases Pie.
        /// </summary>
        Line = Lines,
        Pole = Pie,
    }

    /// <summary>
    /// 窗帘剪裁的shape类型
    /// </summary>
    public enum SWClippingShape
    {
        /// <summary>
        /// Rectangle is 0 and the default. There are no aliases, so each name is its own value.
        /// </summary>
        Rectangle,
        Ellipse
    }
    /// <summary>
    /// 点评类型
    /// </summary>
    public enum SWCommentType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 has no name.
        /// default(SWCommentType).ToString() gives "0", and Enum.IsDefined reports false for it.
        /// </summary>
        Praise = 1, //表扬
        Improved = 2, //进步
    }

    /// <summary>
    /// 曲线点类型
    /// </summary>
    public enum SWCurvePointType
    {
        /// <summary>
        /// Start 0, Middle 1, End 2, Control 3. Start is the default.
        /// </summary>
        Start,//开始点
        Middle,//中间点
        End,//结束点
        Control,//控制点
        // Names other parts use for the members above.
        move = Start,
        /// <summary>
        /// line and Corner share Middle (1), arc and Bezier share Control (3), and Hide shares End
        /// (2). move, the alias above, is Start (0).
        /// </summary>
        line = Middle,
        Corner = Middle,
        arc = Control,
        Bezier = Control,
        Hide = End,
    }

    /// <summary>
    /// 图形生长动画方向
    /// </summary>
    public enum SWDirection
    {
        /// <summary>
        /// All ten values are explicit. The four single directions are 0 to 3, the diagonals 4 to
        /// 7, All is 8 and Vertical is 9.
        /// </summary>
        Left = 0,    //Left
        Right = 1,   //Right
        Up = 2,      //Up
        Down = 3,    //Down
        LeftUp = 4,  //LeftUp
        RightUp = 5, //RightUp
        LeftDown = 6,//LeftDown
        RightDown = 7,//RightDown
        All = 8,
        Vertical = 9,
        // Names other parts use for the members above.
        Top = Up,
        /// <summary>
        /// Top and Bottom alias Up (2) and Down (3). TopLeft, TopRight, BottomLeft and BottomRight
        /// map to LeftUp (4), RightUp (5), LeftDown (6) and RightDown (7).
        /// </summary>
        Bottom = Down,
        TopLeft = LeftUp,
        TopRight = RightUp,
        BottomLeft = LeftDown,
        BottomRight = RightDown,
    }

    /// <summary>
    /// 点划线，虚线样式
    /// </summary>
    public enum SWDottedStyle
    {
        /// <summary>
        /// NULL is 0 and the default. STYLE1 to STYLE3 are 1 to 3.
        /// </summary>
        NULL = 0,
        STYLE1 = 1,
        STYLE2 = 2,
        STYLE3 = 3,

        /// <summary>
        /// As in SWArrowStyle, UnDifine is -1, so Enum.GetValues lists it after STYLE3.
        /// </summary>
        UnDifine = -1,
        // Names other parts use for the members above.
        None = NULL,
        /// <summary>
        /// Solid and Dotted1 equal NULL (0). Each DottedN alias holds N − 1, so Dotted2 is 1,
        /// Dotted3 is 2 and Dotted4 is 3. Each TypeN holds N, for example Type3 is 3.
        /// </summary>
        Solid = NULL,
        Dotted1 = NULL,
        Real = STYLE1,
        Type1 = STYLE1,
        Dotted = STYLE1,
        Dotted2 = STYLE1,
        Dash = STYLE2,
        Type2 = STYLE2,
        Dotted3 = STYLE2,
        Dot = STYLE3,
        Type3 = STYLE3,
        Dotted4 = STYLE3,
        Error = UnDifine,
    }

    /// <summary>
    ///元素类型
    /// </summary>
    public enum SWElementType
    {
        /// <summary>
        /// Primary members run without gaps from Page = 0 to StateGroup = 200, each number written
        /// out. A new member can take 201 without shifting any existing value. Page, not Undefined,
        /// is the default.
        /// </summary>
        Page = 0,
        Undefined = 1,
        Group = 2,
        Background = 3,
        Pencil = 4,
        Text = 5,
        Line = 6,
        ArrowLine = 7,
        DottedLine = 8,
        ArrowDottedLine = 9,
        Square = 10,
        Rectangle = 11,
        Circular = 12,
        Ellipse = 13,
        IsoscelesTriangle = 14,
        RightTriangle = 15,
        Parallelogram = 16,
        Ladder = 17,
        DoubleFaces = 18,
        CustomShape = 19,
        Image = 20,
        Video = 21,
        Flash = 22,
        Music = 23,//自定义音频
        ExternalAppImage = 24,
        ExternalFormula = 25,
        ChsTable = 26,
        EnTable = 27,
        Camera = 28,
        Polygon = 29,
        Angular = 30,
        Arc = 31,
        Table = 32,
        MindMap = 33,
        NodeRemark = 34,
        GeometryCircle = 35,
        MathFunction = 36,
        LineShape = 37,//可进行创建元素
        ArrowDottedLineShape = 38,
        RectangleShape = 39,
        CircularShape = 40,
        IsoscelesTriangleShape = 41,
        ParallelogramShape = 42,
        LadderShape = 43,
        HexagonShape = 44,
        SunShape = 45,
        FireShape = 46,
        SmileFaceShape = 47,
        MedalShape = 48,
        ArrowLineShape = 49,//可进行创建元素
        DottedLineShape = 50,
        LoveShape = 51,
        CloudShape = 52,
        LikeShape = 53,
        ChatShape = 54,
        FlowerShape = 55,
        CrownShape = 56,
        FlagShape = 57,
        LightningShape = 58,
        EllipseShape = 59,//可进行创建元素
        StarShape = 60,
        MoonShape = 61,
        BigArrowShape = 62,
        CrossShape = 63,
        BigParanthesesShape = 64,
        BracketShape = 65,
        TickShape = 66,
        DivisorShape = 67,
        ParenthesesShape = 68,
        MinusShape = 69,
        PlusShape = 70,
        DoubleArrowLineShape = 71,//可进行创建元素
        EqualShape = 72,
        NotEqualShape = 73,
        ExternalChemistry = 74,
        LineSegment = 75,
        Homework = 76,
        TexturePen = 77,
        Geometry3D = 78,
        Animation = 79,
        SubjectTool = 80,
        RainbowPen = 81,
        LaserPen = 82,
        ErasableShape = 83,//可擦除形状
        ImagePen = 84,
        RoundRectangle = 85,
        FivePointedStart = 86,//五角星
        CircleBubble = 87,//圆形气泡
        Flag = 88,//旗子
        Braces = 89,//大花括号
        CurveShape = 90,//可创建图形-曲线
        RoundCornerRectangle = 91,
        StarModel = 92,
        DoubleArrow = 93,
        RhombicDoubleArrow = 94,//菱形双向箭头
        ArcLine = 95,//圆弧线段
        Sector = 96,
        Cube2D = 97,
        Cuboid2D = 98,
        Cylinder2D = 99,
        Cone2D = 100,
        MusicSelPart = 101,
        Chart = 102,
        Curtain = 103,
        VerticalText = 104,
        Question = 105,//题目
        /// <summary>
        /// The game members pair questions (106 to 108) with answers (109 to 114). GameGroupAnswer
        /// (112), GameXiaoXiaoLeAnswer (113) and GameChoiceAnswer (114) have no question member.
        /// </summary>
        GameClassifyQuestion = 106,
        GameFillBlankQuestion = 107,
        GamePairQuestion = 108,
        GameClassifyAnswer = 109,
        GameFillBlankAnswer = 110,
        GamePairAnswer = 111,
        GameGroupAnswer = 112,
        GameXiaoXiaoLeAnswer = 113,
        GameChoiceAnswer = 114,
        FloodFiller = 115,
        Poetry = 116,
        RegularPolygon = 117,
        Sphere2D = 118,
        LeftSemicircle = 119,
        RightSemicircle = 120,
        /// <summary>
        /// TEACHINGSHAPE33 is a primary member at 121. TEACHINGSHAPE1 to TEACHINGSHAPE32 further
        /// down are aliases of shape members between 39 and 73.
        /// </summary>
        TEACHINGSHAPE33 = 121,
        CalculationPaper = 122,
        SmallRedPacket = 123,
        LargeRedPacket = 124,
        MultiRedPacket = 125,
        ABCDMultipleChoice = 126,
        Board = 127,
        MajorArcElement = 128,
        MinorArcElement = 129,
        SemicircleElement = 130,
        QuadrantArcElement = 131,
        MinorSectorElement = 132,
        SemicircularElement = 133,
        IsoscelesTriangleElement = 134,
        ObtuseTriangleElement = 135,
        QuarterRoundElement = 136,
        TangramParallelogramElement = 137,
        TangramMediumTriangleElement = 138,
        TangramLargeTriangleElement1 = 139,
        TangramLargeTriangleElement2 = 140,
        TangramRhombus = 141,
        TangramSmallTriangleElement1 = 142,
        TangramSmallTriangleElement2 = 143,
        TangramSquare = 144,
        IsoscelesTrapezoidElement = 145,
        Cuboid3D = 146,
        Cube3D = 147,
        SierpinskiTri3D = 148,
        TripodElement = 149,
        TableTennisTable = 150,
        RecordMovie = 151,
        RecordVoice = 152,
        Clock = 153,
        GeographicalChartElement = 154,
        Game3D2048 = 155,
        StudyCard = 156,
        StudyCrad = 157,
        PremiumbondRoll = 158,
        ProtractorCircleElement = 159,
        Tetrahedron3D = 160,
        Triangular_Prism3D = 161,
        Quadrangular_Prism3D = 162,
        Cylinder3D = 163,
        Taper3D = 164,
        Sphere3D = 165,
        GeometryTriangle = 166,
        GeometryQuadrangle = 167,
        GeometryCoordinate = 168,
        NumberCountline = 169,
        NumberEquationItems = 170,
        GamePlate = 171,
        NumberGameAColourfulLifePlate = 172,
        NumberEquation = 173,
        NumberCrane = 174,
        NumberFractionWall = 175,
        NumberFractionCubes = 176,
        NumberEquationNumberLine = 177,
        GeometryParallelogram = 178,
        GeometryTrapezoid = 179,
        GeometryRhombus = 180,
        GeometryPentagon = 181,
        ElectronicScale = 182,
        NumberMagnetic = 183,
        NumberGameTurnplateItems = 184,
        NumberEquationBean = 185,
        NumberGameTurnplate = 186,
        NumberEquationCuisenaireRods = 187,
        NumberEquationAbacus = 188,
        NumberEquationNumberVenn = 189,
        NumberEquationNumberSquare = 190,
        GameBowl = 191,
        NumberFractionColumn = 192,
        NumberFractionCircle = 193,
        PieChartItem = 194,
        LineChartItem = 195,
        GeometryGeometry = 196,
        SWBulbAnswer = 197,
        MattingImageElement = 198,
        MediaWall = 199,
        StateGroup = 200,
        // Names the factories, designer items and tools use; each stands for the element class SWElementFactory and DesignerItemFactory build for it.
        COMBINE = Group,
        PEN = Pencil,
        TEXTURESTROKE = TexturePen,
        IMAGESTROKE = ImagePen,
        TEXT = Text,
        CUSTOMSHAPE = CustomShape,
        IMAGE = Image,
        CAMERA = Camera,
        VIDEO = Video,
        FLASH = Flash,
        MUSIC = Music,
        EXTERNALIMG = ExternalAppImage,
        EXTERNALFORMULA = ExternalFormula,
        EXTERNALCHEMISTRY = ExternalChemistry,
        VERTICALTEXT = VerticalText,
        CHSTABLE = ChsTable,
        ENTABLE = EnTable,
        POLYGON = Polygon,
        ANGULAR = Angular,
        ARCSEGMENT = Arc,
        TABLE = Table,
        MINDMAPTREE = MindMap,
        NODEREMARK = NodeRemark,
        CIRCLE = GeometryCircle,
        MATHFUNCTION = MathFunction,
        LINESEGEMENT = LineSegment,
        GEOMETRY3D = Geometry3D,
        HOMEWORK = Homework,
        SUBJECTTOOL = SubjectTool,
        ERASABLESHAPE = ErasableShape,
        RAINBOWPEN = RainbowPen,
        CURVESHAPE = CurveShape,
        STARMODEL = StarModel,
        QUESTION = Question,
        MUSICPART = MusicSelPart,
        CHART = Chart,
        WRITINGCURTAIN = Curtain,
        GAMECLASSIFYQUESTION = GameClassifyQuestion,
        GAMECLASSIFYANSWER = GameClassifyAnswer,
        GAMEGROUPANSWER = GameGroupAnswer,
        GAMEXIAOXIAOLEANSWER = GameXiaoXiaoLeAnswer,
        GAMEFILLBLANKQUESTION = GameFillBlankQuestion,
        GAMEFILLBLANKANSWER = GameFillBlankAnswer,
        GAMEPAIRQUESTION = GamePairQuestion,
        GAMEPAIRANSWER = GamePairAnswer,
        POETRY = Poetry,
        DOCUMENT = Page,
        LINE = Line,
        LINEONE = ArrowLine,
        LINEDASH = DottedLine,
        LINEDOUBLE = ArrowDottedLine,
        /// <summary>
        /// LINECURVE and SHAPELINE, like SwConnectLine and SwDoubleArrowLine below, equal
        /// LeftSemicircle (119) and RightSemicircle (120). Comparing against these names is the
        /// same as comparing against the semicircle members.
        /// </summary>
        LINECURVE = LeftSemicircle,
        SHAPELINE = RightSemicircle,
        ARROWBLACKANDWHITELINE = LineShape,
        ARROWBLACK = ArrowLineShape,
        ARROWPOLYGON = DottedLineShape,
        ARROWONEBLACK = ArrowDottedLineShape,
        ARROWTWOWAY = DoubleArrowLineShape,
        SHAPECIRCLE = Circular,
        SHAPERECTANGLE = Rectangle,
        SHAPEROUNDEDRECTANGLE = RoundRectangle,
        SHAPETRIANGLE = IsoscelesTriangle,
        SHAPERHOMBUS = DoubleFaces,
        SHAPEHEAR = Ellipse,
        SHAPECALLOUT = CircleBubble,
        SHAPESTAR = RegularPolygon,
        SHAPEPARALLELOGRAM = Parallelogram,
        SHAPETRAPEZIUM = Ladder,
        SHAPECOMPARTMENT = Square,
        SHAPEBRACKETS = Braces,
        RADIAL = Sector,
        LINEAR = ArcLine,
        METALLIC = Flag,
        CYLINDER = Cylinder2D,
        CONE = Cone2D,
        DIRECTIONDIAGRAM = RightTriangle,
        CUBE2D = Cube2D,
        CUBE3D = Cuboid2D,
        SwGroups = Group,
        /// <summary>
        /// SwObject, DefaultControl, Default, NullType and None all equal Undefined (1). So
        /// SWElementType.None is 1, not the default 0, which is Page.
        /// </summary>
        SwObject = Undefined,
        SwStroke = Pencil,
        SwTextureStroke = TexturePen,
        SwImageStroke = ImagePen,
        SwLaserPen = LaserPen,
        SwText = Text,
        SwLine = Line,
        SwArrowLine = ArrowLine,
        SwDottedLine = DottedLine,
        SwDotLineArrow = ArrowDottedLine,
        SwConnectLine = LeftSemicircle,
        SwDoubleArrowLine = RightSemicircle,
        SwTeachingLine = LineShape,
        SwTeachingArrowLine = ArrowLineShape,
        SwTeachingDottedLine = DottedLineShape,
        SwTeachingDotLineArrow = ArrowDottedLineShape,
        SwTeachingConnectLine = DoubleArrowLineShape,
        SwRectangle = Rectangle,
        SwSquare = Square,
        SwRoundRect = RoundRectangle,
        SwOval = Ellipse,
        SwRegularTraingle = IsoscelesTriangle,
        SwRightTriangle = RightTriangle,
        SwRegularOctagon = RegularPolygon,
        SwOvalFilled = Circular,
        SwPentagon = Parallelogram,
        SwHexagon = Ladder,
        SwRectangleFilled = DoubleFaces,
        SwRoundRectFilled = CircleBubble,
        SwPentagonFilled = Flag,
        SwHexagonFilled = Braces,
        SwRegularOctagonFilled = ArcLine,
        SwRegularTraingleFilled = Sector,
        SwSquareFilled = Cylinder2D,
        SwRightTriangleFilled = Cone2D,
        SwTeachingPyramidPar = Cube2D,
        SwTeachingCylinderPar = Cuboid2D,
        SwEraserShape = ErasableShape,
        SwPolygon = Polygon,
        SwAngular = Angular,
        SwArc = Arc,
        SwCustomShape = CustomShape,
        SwImage = Image,
        SwCamera = Camera,
        SwVideo = Video,
        SwMusicList = Music,
        SwFlash = Flash,
        SwExternalImage = ExternalAppImage,
        SwExternalFormula = ExternalFormula,
        SwExternalChemistry = ExternalChemistry,
        SwChsTable = ChsTable,
        SwEnTable = EnTable,
        SwMindMapTree = MindMap,
        SwTable = Table,
        SwSwGeometry = GeometryCircle,
        SwNodeRemark = NodeRemark,
        SwMathFunction = MathFunction,
        SwLineSegment = LineSegment,
        SwGeometry = Geometry3D,
        SwHomework = Homework,
        SwSubjectTool = SubjectTool,
        SwRainbowPen = RainbowPen,
        SwCrueShape = CurveShape,
        SwModel = StarModel,
        SwMusicPartList = MusicSelPart,
        SwChart = Chart,
        SwVerticalText = VerticalText,
        SwQuestion = Question,
        SwClassifyQuestion = GameClassifyQuestion,
        SwClassifyAnswer = GameClassifyAnswer,
        SwGroupAnswer = GameGroupAnswer,
        SwXiaoXiaoLeAnswer = GameXiaoXiaoLeAnswer,
        SwFillBlankQuestion = GameFillBlankQuestion,
        SwFillBlankAnswer = GameFillBlankAnswer,
        SwPairQuestion = GamePairQuestion,
        SwPairAnswer = GamePairAnswer,
        SwPoetry = Poetry,
        CLASSIFYGAMEANSWER = GameClassifyAnswer,
        CLASSIFYGAMEQUESTION = GameClassifyQuestion,
        FILLBLANKGAMEANSWER = GameFillBlankAnswer,
        FILLBLANKGAMEQUESTION = GameFillBlankQuestion,
        PAIRGAMEANSWER = GamePairAnswer,
        PAIRGAMEQUESTION = GamePairQuestion,
        GROUPGAMEANSWER = GameGroupAnswer,
        XIAOXIAOLEGAMEANSWER = GameXiaoXiaoLeAnswer,
        ChoiceAnswer = GameChoiceAnswer,
        趣味分类选项 = GameClassifyAnswer,
        趣味分类题目 = GameClassifyQuestion,
        NormalFillBlankQuestion = GameFillBlankQuestion,
        NormalFillBlankAnswer = GameFillBlankAnswer,
        PairQuestion = GamePairQuestion,
        PairAnswer = GamePairAnswer,
        GroundAnswer = GameGroupAnswer,
        XiaoXiaoLeAnswer = GameXiaoXiaoLeAnswer,
        ClassifyAnswer = GameClassifyAnswer,
        GroupAnswer = GameGroupAnswer,
        /// <summary>
        /// IceSnake and SWFallingItem equal GameFillBlankAnswer (110). JigsawPuzzle and
        /// SWSimplevilleAnswer equal GamePairAnswer (111). SearchWord and SWRandomXiaoXiaoLeAnswer
        /// equal GameChoiceAnswer (114). BlindBox equals SWBulbAnswer (197).
        /// </summary>
        IceSnake = GameFillBlankAnswer,
        JigsawPuzzle = GamePairAnswer,
        SearchWord = GameChoiceAnswer,
        BlindBox = SWBulbAnswer,
        SWFallingItem = GameFillBlankAnswer,
        SWSimplevilleAnswer = GamePairAnswer,
        SWRandomXiaoXiaoLeAnswer = GameChoiceAnswer,
        SWClassifyAnswer = GameClassifyAnswer,
        SWGroupAnswer = GameGroupAnswer,
        SWXiaoXiaoLeAnswer = GameXiaoXiaoLeAnswer,
        SWCamera = Camera,
        SWFlash = Flash,
        SWImage = Image,
        SWVideo = Video,
        SWText = Text,
        SWMusicList = Music,
        SWMusicPart = MusicSelPart,
        SWMusicPartList = MusicSelPart,
        SWNodeRemark = NodeRemark,
        SWStarModel = StarModel,
        SWTable = Table,
        SWCurveShape = CurveShape,
        SWCurtain = Curtain,
        SWMindMapTree = MindMap,
        /// <summary>
        /// ToString on a value with aliases is not guaranteed to return the primary name. For Page
        /// it may return DOCUMENT, SWPage or another alias, so compare values rather than the
        /// strings they print.
        /// </summary>
        SWPage = Page,
        SWLine0 = Line,
        ExternalImage = ExternalAppImage,
        Formula = ExternalFormula,
        Chemistry = ExternalChemistry,
        Rainbow = RainbowPen,
        Angle = Angular,
        AngleMeasuring = Angular,
        TxtBoxControl = Text,
        PictureControl = Image,
        SwfControl = Flash,
        AudioControl = Music,
        VideoControl = Video,
        DefaultControl = Undefined,
        Audio = Music,
        Sound = Music,
        Label = Text,
        MusicList = Music,
        MusicPartList = MusicSelPart,
        ExtensionStarModel = StarModel,
        ImageTexture = ImagePen,
        VideoTexture = TexturePen,
        DataItem = Homework,
        PenStroke = Pencil,
        TexturePenStroke = TexturePen,
        ImagePenStroke = ImagePen,
        LaserPenStroke = LaserPen,
        PenShapeFill = TexturePen,
        PenShapeStroke = ImagePen,
        PencilShape = Pencil,
        HightLight = Pencil,
        Geometry3DItem = Geometry3D,
        ErasableShapeItem = ErasableShape,
        PolygonItem = Polygon,
        RainbowPenItem = RainbowPen,
        EditorQuestion = Question,
        GroupItem = Group,
        Groups = Group,
        GeometryCircleItem = GeometryCircle,
        FloodFillerImageItem = FloodFiller,
        SolidLine = LineSegment,
        TeachingArrowLineItem = ArrowLineShape,
        TeachingRightArrowLineItem = ArrowLineShape,
        SingleArrowLine = ArrowLine,
        DoubleArrowLine = ArrowDottedLine,
        CurveArrow = DottedLine,
        TeachingLine = LineShape,
        TeachingSingleArrowLine = ArrowLineShape,
        TeachingDoubleArrowLine = DoubleArrowLineShape,
        TeachingCurveArrow = ArrowDottedLineShape,
        TeachingWaveArrowLine = DottedLineShape,
        DashLine = Line,
        Arrow = ArrowDottedLine,
        SingleArrowSolidLine = LineShape,
        DoubleArrowDottedLine = ArrowDottedLineShape,
        ArrowSolidLine = DoubleArrowLineShape,
        BarbArrow = ArrowLineShape,
        /// <summary>
        /// Triangle, TriangleElement and SwRegularTraingle are IsoscelesTriangle (14). Arrow here
        /// is ArrowDottedLine (9), while SingleArrowLine is ArrowLine (7).
        /// </summary>
        Triangle = IsoscelesTriangle,
        SquareShadow = Square,
        EllipseShadow = Circular,
        RoundRectangleShadow = RoundRectangle,
        R_Square = RoundRectangle,
        Cube3DShape = Cuboid2D,
        InnerCube2DShape = Cube2D,
        MindMapSubNode = MindMap,
        MindSubTheme = MindMap,
        MapDefaultNode = MindMap,
        MapTree = MindMap,
        ImageMediaElement = Image,
        MusicMediaElement = Music,
        VideoMediaElement = Video,
        Media_Picture = Image,
        Media_Video = Video,
        Media_Audio = Music,
        TableCell = Table,
        ChsCharacter = ChsTable,
        DesignerPage = Page,
        Layout = Page,
        PageContent__ = Page,
        List = Music,
        Default = Undefined,
        NullType = Undefined,
        TwoDimensionalCurveElement = CurveShape,
        GeometryElement = Geometry3D,
        ImageElement = Image,
        /// <summary>
        /// MathInput shares its value with MediaWall (199).
        /// </summary>
        MathInput = MediaWall,
        None = Undefined,
        TableElement = Table,
        WordElement = Text,
        LineElement = LineSegment,
        ClosedShapeElement = CurveShape,
        TriangleElement = IsoscelesTriangle,
        RoundElement = Ellipse,
        RectangleElement = Rectangle,
        SquareElement = Square,
        RhombusElement = DoubleFaces,
        ParallelogramElement = Parallelogram,
        TrapezoidElement = Ladder,
        FreedomShape = CustomShape,
        CompleteCircleElement = Circular,
        MajorSectorElement = Sector,
        RightAngleTriangleElement = RightTriangle,
        FiveStarElement = FivePointedStart,
        PolygonShape = Polygon,
        BackgroundImage = Background,
        AngularElement = Angular,
        TeachingArrowLine = ArrowLineShape,
        VideoDataElement = Video,
        AudioDataElement = Music,
        /// <summary>
        /// PathElement, GeometryLine, GeometryElement and Geometry3DItem all equal Geometry3D (78).
        /// GeometryLineSegment and LineElement equal LineSegment (75).
        /// </summary>
        PathElement = Geometry3D,
        CameraShot = Camera,
        GrabScreen = ExternalAppImage,
        FormulaElement = ExternalFormula,
        ChemistryFormula = ExternalChemistry,
        MeasureInstrument = SubjectTool,
        GeometryCircleElement = GeometryCircle,
        GeometryLine = Geometry3D,
        GeometryLineSegment = LineSegment,
        BarChartItem = Chart,
        /// <summary>
        /// TEACHINGSHAPE1 to TEACHINGSHAPE32 map in order onto the shape members from
        /// RectangleShape (39) to NotEqualShape (73). They skip ArrowLineShape (49),
        /// DottedLineShape (50) and DoubleArrowLineShape (71), so TEACHINGSHAPE10 is MedalShape
        /// (48) and TEACHINGSHAPE11 is LoveShape (51).
        /// </summary>
        TEACHINGSHAPE1 = RectangleShape,
        TEACHINGSHAPE2 = CircularShape,
        TEACHINGSHAPE3 = IsoscelesTriangleShape,
        TEACHINGSHAPE4 = ParallelogramShape,
        TEACHINGSHAPE5 = LadderShape,
        TEACHINGSHAPE6 = HexagonShape,
        TEACHINGSHAPE7 = SunShape,
        TEACHINGSHAPE8 = FireShape,
        TEACHINGSHAPE9 = SmileFaceShape,
        TEACHINGSHAPE10 = MedalShape,
        TEACHINGSHAPE11 = LoveShape,
        TEACHINGSHAPE12 = CloudShape,
        TEACHINGSHAPE13 = LikeShape,
        TEACHINGSHAPE14 = ChatShape,
        TEACHINGSHAPE15 = FlowerShape,
        TEACHINGSHAPE16 = CrownShape,
        TEACHINGSHAPE17 = FlagShape,
        TEACHINGSHAPE18 = LightningShape,
        TEACHINGSHAPE19 = EllipseShape,
        TEACHINGSHAPE20 = StarShape,
        TEACHINGSHAPE21 = MoonShape,
        TEACHINGSHAPE22 = BigArrowShape,
        TEACHINGSHAPE23 = CrossShape,
        TEACHINGSHAPE24 = BigParanthesesShape,
        TEACHINGSHAPE25 = BracketShape,
        TEACHINGSHAPE26 = TickShape,
        TEACHINGSHAPE27 = DivisorShape,
        TEACHINGSHAPE28 = ParenthesesShape,
        TEACHINGSHAPE29 = MinusShape,
        TEACHINGSHAPE30 = PlusShape,
        TEACHINGSHAPE31 = EqualShape,
        TEACHINGSHAPE32 = NotEqualShape,
        /// <summary>
        /// The SwTeaching aliases reuse the same shape values in a different order.
        /// SwTeachingTrapezoidFilled is the one alias that reaches TEACHINGSHAPE33 (121).
        /// </summary>
        SwTeachingCircle = CircularShape,
        SwTeachingCircleFilled = HexagonShape,
        SwTeachingRectangle = RectangleShape,
        SwTeachingRectangleFilled = SunShape,
        SwTeachingRecDouble = FireShape,
        SwTeachingRecDoubleFilled = SmileFaceShape,
        SwTeachingRecDash = MedalShape,
        SwTeachingRecDashFilled = LoveShape,
        SwTeachingRoundRect = CloudShape,
        SwTeachingRoundRectFilled = LikeShape,
        SwTeachingOval = EllipseShape,
        SwTeachingOvalFilled = ChatShape,
        SwTeachingOvalDouble = FlowerShape,
        SwTeachingOvalDoubleFilled = CrownShape,
        SwTeachingRegularTriangle = IsoscelesTriangleShape,
        SwTeachingRegularTriangleFilled = FlagShape,
        SwTeachingRegularTriangleDouble = LightningShape,
        SwTeachingRegularTriangleDoubleFilled = MoonShape,
        SwTeachingSquare = BigArrowShape,
        SwTeachingSquareFilled = CrossShape,
        SwTeachingSquareDouble = BigParanthesesShape,
        SwTeachingSquareDoubleFilled = BracketShape,
        SwTeachingRightTriangle = TickShape,
        SwTeachingRightTriangleFilled = DivisorShape,
        SwTeachingRightTriangleDouble = ParenthesesShape,
        SwTeachingRightTriangleDoubleFilled = MinusShape,
        SwTeachingParallelogram = ParallelogramShape,
        SwTeachingParallelogramFilled = PlusShape,
        SwTeachingParallelogramDouble = EqualShape,
        SwTeachingParallelogramDoubleFilled = NotEqualShape,
        SwTeachingTrapezoid = LadderShape,
        SwTeachingTrapezoidFilled = TEACHINGSHAPE33,
        SwTeachingStar = StarShape,
    }

    /// <summary>
    /// 外部图片处理命令类型
    /// </summary>
    public enum SWExeCmdType
    {
        /// <summary>
        /// Implicit values 0 and 1. ExportPageToWhiteBoard aliases the insert command, and
        /// EditExternalImage aliases the edit command.
        /// </summary>
        InsertExternalAppImage,                   // 插入外部图片
        EditExternalAppImage,                     // 编辑外部图片
        // Names other parts use for the members above.
        ExportPageToWhiteBoard = InsertExternalAppImage,
        EditExternalImage = EditExternalAppImage,
    }

    /// <summary>
    /// 思维导图父子节点展开模式
    /// </summary>
    public enum SWExpandMode
    {
        /// <summary>
        /// StepByStep (0) is the default. Every alias resolves to one of the two members, so the
        /// enum holds exactly two states.
        /// </summary>
        StepByStep, // 按步展开
        OneByOne,   // 一个一个展开
        // Names other parts use for the members above.
        ShowStepByStep = StepByStep,
        /// <summary>
        /// ShowOneByOne, ExpandByOne, Fold and Contraction all equal OneByOne (1), while
        /// ShowStepByStep is StepByStep (0).
        /// </summary>
        ShowOneByOne = OneByOne,
        ExpandByOne = OneByOne,
        Fold = OneByOne,
        Contraction = OneByOne,
    }

    /// <summary>
    /// 文件类型
    /// </summary>
    public enum SWFileType
    {
        /// <summary>
        /// Explicit values 0 to 18. NotSupport (0), with its aliases Default and NULL, is the
        /// default value.
        /// </summary>
        NotSupport = 0,//不支持的文件格式
        Txt = 1,//txt文档
        Picture = 2,//图片
        Flash = 3,//Flash
        Audio = 4,//音频
        Vedio = 5,//视频
        AudioAndVedio = 6,//音视频
        PictureAndMedia = 7,//图片和媒体
        Office = 8,//Office文件类型
        All = 9,//所有格式
        Pdf = 10,//Pdf格式
        XBD = 11,//仙板文档格式
        TeachingDocument = 12,//助教板文档格式
        NoTxt = 13,//不包含Txt格式
        NoTextWithOffice = 14,//不包含Office格式
        /// <summary>
        /// PowerPoint, Excel, Xbdx and swi are 15 to 18.
        /// </summary>
        PowerPoint = 15,
        Excel = 16,
        Xbdx = 17,
        swi = 18,
        // Names other parts use for the members above.
        Default = NotSupport,
        NULL = NotSupport,
        Text = Txt,
        Image = Picture,
        Animation = Flash,
        Music = Audio,
        Video = Vedio,
        AudioVideo = AudioAndVedio,
        AddMedia2Node = PictureAndMedia,
        Word = Office,
        CloudTeach = All,
        /// <summary>
        /// 无 equals All (9) in this enum, as CloudTeach does. The same name in SWGameType stands
        /// for None.
        /// </summary>
        无 = All,
        PDF = Pdf,
        /// <summary>
        /// XBDX is an alias of XBD (11), while Xbdx is a separate member with value 17. The two
        /// names differ only in letter case.
        /// </summary>
        XBDX = XBD,
        WPS = TeachingDocument,
        CouresewareFile = TeachingDocument,
        CourseWareUI = NoTxt,
        Dictionary = NoTxt,
        CourseWareUIWithOffice = NoTextWithOffice,
    }

    /// <summary>
    /// 游戏等级
    /// </summary>
    public enum SWGameLevel
    {
        /// <summary>
        /// Low 0, Mid 1, High 2, with Low as the default.
        /// </summary>
        Low,
        Mid,
        High,
        // Names other parts use for the members above.
        Easy = Low,
        /// <summary>
        /// Easy, Primary and 小学 share Low. Normal, General and 初中 share Mid. Hard and 高中 share
        /// High.
        /// </summary>
        Primary = Low,
        小学 = Low,
        Normal = Mid,
        General = Mid,
        初中 = Mid,
        Hard = High,
        高中 = High,
    }

    /// <summary>
    /// 渐变色类型
    /// </summary>
    public enum SWGradientType
    {
        /// <summary>
        /// Linear is 0 and the default, Radial is 1.
        /// </summary>
        Linear, //线性渐变
        Radial, //径向渐变
        // Names other parts use for the members above.
        Line = Linear,
        /// <summary>
        /// Line and Circle here are aliases of Linear and Radial. They are unrelated to members
        /// with those names in other enums of this file, because each enum's names are scoped to
        /// that enum.
        /// </summary>
        LinearGradient = Linear,
        线性渐变 = Linear,
        Circle = Radial,
        RadialGradient = Radial,
        径向渐变 = Radial,
    }

    /// <summary>
    /// 应用模式
    /// </summary>
    public enum AppStartupMode
    {
        /// <summary>
        /// Entrance is 0 and so the default, then Desktop 1, Prepare 2, Teaching 3, EBook 4,
        /// EasyBoard 5, Camera 6 and PPTHelper 7. Dual, EducationAssistant and 决策机 continue at 8, 9
        /// and 10.
        /// </summary>
        Entrance,//入口模式
        Desktop,//桌面模式
        Prepare,//备课模式
        Teaching,//教学模式
        EBook,//电子书模式
        EasyBoard,//轻标注模式
        Camera,//视频展台模式
        PPTHelper,//ppt助手模式
        Dual,
        EducationAssistant,
        决策机,
        // Names other parts use for the members above.
        None = Entrance,
        /// <summary>
        /// Every alias collapses onto one of the eleven values. A mode stored as Preview, GameMode
        /// or StudentMode equals Teaching, and AppStartupMode.Preview == AppStartupMode.Teaching is
        /// true, so code cannot branch on the alias name.
        /// </summary>
        ClassOnline = Teaching,
        AppletMode = Teaching,
        TeachingMode = Teaching,
        ExtensionAndMinorTeaching = Teaching,
        TeacherBook = Teaching,
        Lesson = Teaching,
        Play = Teaching,
        Playback = Teaching,
        TeachClient = Teaching,
        WinTeachingNormal = Teaching,
        /// <summary>
        /// student, in lower case, is Teaching (3), while Student below is Prepare (2). teacher and
        /// Teacher are both Prepare.
        /// </summary>
        student = Teaching,
        STU1号机 = Teaching,
        StudentMode = Teaching,
        GameMode = Teaching,
        PreviewGame = Teaching,
        Preview = Teaching,
        QuestionMode = Teaching,
        Workbench = Teaching,
        Icerenban = Teaching,
        PerspectiveScreen = Teaching,
        XKW = Teaching,
        EbagTeaching = Teaching,
        Recorder = Teaching,
        Preparing = Prepare,
        Preparation = Prepare,
        PrepareMode = Prepare,
        WinForm = Prepare,
        NormalWindow = Prepare,
        Courseware = Prepare,
        Designer = Prepare,
        DESIGNER = Prepare,
        Design = Prepare,
        DesignerMode = Prepare,
        DynamicDesigner = Prepare,
        Edit = Prepare,
        EditMode = Prepare,
        GameDesign = Prepare,
        HtmlEdit = Prepare,
        ClassHref = Prepare,
        Cloud = Prepare,
        Normal = Prepare,
        FULL_VERSION = Prepare,
        Full = Prepare,
        StuWrite = Prepare,
        Student = Prepare,
        Teacher = Prepare,
        teacher = Prepare,
        校本电子教室版 = Prepare,
        WinTeachingChildEdu = Prepare,
        Stem = Prepare,
        Performance = Prepare,
        AssistTest = Prepare,
        Instructor = Prepare,
        Professional = Prepare,
        Training = Prepare,
        SoftPen = Prepare,
        移动书写 = Prepare,
        /// <summary>
        /// ModifyDesktop, NotClosePreview, FullDesktop and WinTeaching are Desktop (1).
        /// WinTeachingNormal above is Teaching, and WinTeachingChildEdu is Prepare.
        /// </summary>
        ModifyDesktop = Desktop,
        NotClosePreview = Desktop,
        FullDesktop = Desktop,
        WinTeaching = Desktop,
        /// <summary>
        /// LessonPrepare and TongQuanMode equal EasyBoard (5). PowerPoint, EnterElectronicDevice
        /// and WhiteBoardNormalWindow equal PPTHelper (7). GV, Projector and 投影 equal Camera (6).
        /// </summary>
        LessonPrepare = EasyBoard,
        TongQuanMode = EasyBoard,
        PowerPoint = PPTHelper,
        EnterElectronicDevice = PPTHelper,
        WhiteBoardNormalWindow = PPTHelper,
        GV = Camera,
        Projector = Camera,
        投影 = Camera,
    }

    /// <summary>
    /// 图片画框
    /// </summary>
    public enum SWImageFrameStyle
    {
        /// <summary>
        /// None 0, Rectangle 1, RoundedRectangle 2, Ellipse 3, MultiRectangle 4 and DottedRectangle
        /// 5. None is the default.
        /// </summary>
        None,                       //关闭
        Rectangle,                  //矩形
        RoundedRectangle,           //圆角矩形
        Ellipse,                    //椭圆
        MultiRectangle,             //炫彩多边形
        DottedRectangle,            //虚线矩形框
        // Names other parts use for the members above.
        Square = Rectangle,
        /// <summary>
        /// Square and WhiteAngle are Rectangle (1), WhiteRound is RoundedRectangle (2) and
        /// WhiteRectangle is MultiRectangle (4). BlackAngle is DottedRectangle (5) and BlackRound
        /// is Ellipse (3).
        /// </summary>
        WhiteAngle = Rectangle,
        WhiteRound = RoundedRectangle,
        WhiteRectangle = MultiRectangle,
        BlackAngle = DottedRectangle,
        BlackRound = Ellipse,
    }

    /// <summary>
    /// 分类来源
    /// </summary>
    public enum SWItemOrigin
    {
        /// <summary>
        /// Inner (0) is the default, and SelfBuilt is another name for it. External is 1.
        /// </summary>
        Inner,      // 内容资源列表的，资源来自部件本身内部.
        External,   // 内容资源列表的，资源来自部件本身外部.
        // Names other parts use for the members above.
        SelfBuilt = Inner,
    }

    /// <summary>
    /// 导图样式类型
    /// </summary>
    public enum SWMapTreeStyle
    {
        /// <summary>
        /// Each explicit value is one less than the digit in its name: Style1 is 0 and Style6 is 5.
        /// There are no aliases.
        /// </summary>
        Style1 = 0,
        Style2 = 1,
        Style3 = 2,
        Style4 = 3,
        Style5 = 4,
        Style6 = 5,
    }

    /// <summary>
    /// 思维导图元素的节点类型
    /// </summary>
    public enum SWNodeType
    {
        /// <summary>
        /// 根节点
        /// </summary>
        Root,
        /// <summary>
        /// 第一级节点（主题）
        /// </summary>
        Title,
        /// <summary>
        /// 第二级节点
        /// </summary>
        Subject,
        /// <summary>
        /// 概要节点
        /// </summary>
        Summary,
        /// <summary>
        /// 关联线节点
        /// </summary>
        Relation,
        // Names other parts use for the members above.
        CentralTopic = Root,
        /// <summary>
        /// Root is 0 and the default. CentralTopic, SWNodeRoot, MainNode and TreeNode are all Root.
        /// SubNode is Title (1), and Branch and Sub are Subject (2). Summary (3) and Relation (4)
        /// have no aliases.
        /// </summary>
        SWNodeRoot = Root,
        MainNode = Root,
        TreeNode = Root,
        SubNode = Title,
        Branch = Subject,
        Sub = Subject,
    }

    /// <summary>
    /// 可点击互动形状（比如导图节点等）关联的链接对象，可指向页面，网址等 
    /// </summary>
    public enum SWObjectLinkType
    {
        /// <summary>
        /// NULL (0) is the default, so an unset link type reads as NULL. Page through Tools hold 1
        /// to 4.
        /// </summary>
        NULL = 0,
        /// <summary>
        /// 页面
        /// </summary>
        Page = 1,
        /// <summary>
        /// 网址
        /// </summary>
        Url = 2,
        /// <summary>
        /// 本地文件
        /// </summary>
        LocalFile = 3,
        /// <summary>
        /// 工具栏
        /// </summary>
        Tools = 4,
        // Names other parts use for the members above.
        WebPage = Url,
        /// <summary>
        /// Tool and TeacherTool alias Tools (4), and WebPage aliases Url (2).
        /// </summary>
        Tool = Tools,
        TeacherTool = Tools,
    }

    /// <summary>
    /// 讲课系统操作类型
    /// </summary>
    public enum SWOperationAction
    {
        /// <summary>
        /// Implicit numbering starts at CreateDelete = 0, and blank lines do not restart it:
        /// PageSort is 12 and SWShadow is 13. Adding a member anywhere but the end renumbers every
        /// member and alias after it.
        /// </summary>
        CreateDelete,               // 元素创建删除
        MoveResizeRotate,           // 移动缩放旋转
        TextElementUpdate,          // 文本更新
        MediaPoint,                 // 媒体定位
        SWChsEnTableSetting,        // 语数表格设置
        UpdateLayout,               // 页面布局更新
        Background,                 // 页面背景
        ImageVideoSource,           // 图片与视频媒体源
        MusicSource,                // 音频媒体源
        MediaPlayMode,              // 媒体播放模式
        PageUpdate,                 // 新建页面，删除页面，位置有序交换操作.
        ChosePageColor,             // 选择当前背景色
        PageSort,                   // 当前页面顺序改变

        SWShadow,                   // 元素阴影
        Group,                      // 构成组合操作.
        UnGroup,                    // 取消组合操作.
        SWLinePointChange,          // 直线点移动.
        EraseStroke,                // 笔迹擦除
        CreateOrDeleteStroke,       // 创建删除操作
        SWLine,                     // 部件--直线容器操作
        FillColor,                  // 填充色操作
        StrokeColor,                // 笔画色
        StrokeThickness,            // 线宽操作
        SWShape,                    // 部件--线段容器操作
        SWChsEntableContent,        // 汉字语句容器
        TextItemDocument,           // 输入正文档操作
        MapTreeDocument,            // 导图上的文档
        SWLink,                     // 超链接，锚点
        SWMapTreeLink,              // 导图节点，超链接操作
        SWOpacityLayerLock,         // 透明层锁定点
        SWCustomShape,              // 自定义图形
        SWStrokeBouds,              // 沿边1中线2外线3内线
        Align,                      // 对齐方式
        MediaWin,                   // 媒体窗口画面
        GestureZoom,                // 手势放大操作.
        SWPolygon,                  // 多边形
        SWPolygonPointChange,       // 多多边形点变化操作
        ShowAngle,                  // 显示角度

        SWGeometryCircle,           // 圆
        SWGeometryCircleChange,     // 圆心和半径变化
        SWMapTreeStyle,             // 导图类型变化
        SWNodeContentStyle,         // 导图节点文本变化
        SWBranchStyle,              // 导图树枝变化
        ExpandNodeState,            // 导图节点展开状态变化
        ExternalFormula,            // 思源公式 
        AddMapParentNode,           // 在导图本层添加父类节点
        MoveMapNode,                // 在导图节点中移动节点
        TableBoder,                 // 表格框架变化
        TableTheme,                 // 表格色系变化
        TableCellBackground,        // 单元格背景
        TableCellDocument,          // 单元格界面文档
        TableSize,                  // 表格大小尺寸变化
        TableMergeCell,             // 合并合格
        TableUnmergeCell,           // 取消合并单元格
        TableAddRowColumn,          // 行列添加操作
        TableDeleteRow,             // 行删除操作
        TableDeleteColumn,          // 列删除操作
        TableDragBorderResize,      // 表格的扩展
        TableAdjustHeight,          // 调整行高
        TableAdjustWidth,           // 调整列宽
        TableDropRow,               // 行移动
        TableDropColumn,            // 列移动

        NodeMediaRename,            // 思维导图节点媒体重命名
        NodeMediaRemove,            // 思维导图节点媒体删除
        NodeMediaCreate,            // 思维导图节点媒体创建
        NodeMediaChangePosition,    // 思维导图节点媒体位置变换
        NodeIndexChanged,           // 思维导图节点序号发生了变化
        NodeRemarkTextChanged,      // 思维导图导师标注文本变化
        MathFunctionDataChanged,    // 数学函数数据源发生变化
        MathFunctionInternalChange, // 数学函数内部数据发生变化
        CreateNodeRemark,           // 新建思维导图批注
        AddSummaryNode,             // 新建概要
        AddRemoveNode,              // 新建删除分支
        UpdateSummary,              // 更新概要范围
        UpdateSummaryContent,       // 更新概要内容
        AddRelationNode,            // 新建联系线
        UpdateRelationPoint,        // 更新联系线的坐标
        UpdateRelationContent,      // 更新联系线的内容
        RotateTeachingShape,        // 旋转思维导图
        EraseItem,                  // 擦除了形状或者图案

        ExpandOneByOne,             // 渐变展开
        TeachingLinePointChange,

        LineSegmentStyleOperate,    // 线段样式设置
        LineSegmentInternalChange,
        LineSegmentPointChange,
        LineSegmentMoveResize,

        SWClone,                    // 克隆

        Geometry3DInternalChange,
        Geometry3DBorderThicknessOperate,
        Geometry3DExpansionPackOperate,

        RemoveItemAnimation,        // 删除元素的动画
        AnimationPlayer,            // 动画播放
        AnimationProperty,          // 动画属性配置
        ItemAnimationProperty,      // 元素动画属性配置
        AnimationDirection,         // 动画方向
        AnimationOrientation,       // 缩放方向
        ChangedAnimation,           // 动画重新绑定到新元素
        UpdateAnimationInfo,        // 更新动画是否支持连播标识， 动画触发时机
        UpdateTriggerTime,          // 更新trigger触发时间
        UpdatePageAnimation,        // 更新页面动画
        PathAnimationMirrorPoint,	//  镜像路径点节点位置和朝向

        RotateErasableShape,        // 旋转可擦笔形状

        SetG3DFrustumRadius,        // 设置3D视锥体的半径

        SetMaskedLayer,             // 显示/取消遮罩层
        SetInverted,                // 反色转换

        SWCurvePointChange,         // 曲线上点的移动操作
        OpenEditCanvas,             // SWDrawingDocument图形转换成SWEditableCanvas

        ContentVerticalAlignChange, // 垂直对齐正文
        StarModelInternalChange,    // 星体模型内部发生了变化

        DocIndentOpr,           //文本缩进
        TableCellContentVerticalAlignOpr,       //语数表格单元格内容垂直方向对齐方式发生变化
        ImageBounds,                // 图片部件的显示范围发生了变化

        ClippingImageInfo,          // 记录图片裁剪参数
        OpenClippingEditor,         // 打开图片裁剪编辑器

        ImageFrame,                 // 图片画框

        TableCellShadeVisibilitySpr,// 表格单元格指定边框阴影
        NodeMaskShadeVisibilityOpr, //节点脱敏，指定阴影

        CreateDeleteMusicSelPartItem,   // 创建删除自定义音频控制部件项
        UpdateMusicSelPartItem,         // 更新自定义音频控制部件项

        TextImageEmbedTypeToOtherTypeOpr,   // 嵌入文本，转换为其他图文部件
        TextImageUnEmbedTypeConvertOpr,     // 文字_图片转换为嵌入文本
        TextUnEmbedImageDeleteOpr,          // 删除非嵌入图片
        TextUnEmbedImageMoveResizeOpr,      // 移动缩放旋转 非嵌入图片

        UpdateChartProperty,
        ChangeChartData,

        CreateDeleteCurtain,                // 创建删除窗帘操作
        MoveResizeCurtain,                  // 移动缩放窗帘操作

        EraseCurtainStroke,
        CreateOrDeleteCurtainStroke,
        VerticalTextItemOpr,                // 竖形文本操作

        PageRatio,                          // 页面比例操作
        EraseMaskableItemOpr,               // 擦除操作

        ChangeGameDIBackground,          //游戏界面背景修改
        ChangeGameDIImage,              //游戏界面图片修改
        ChangeGameStyle,        //游戏样式修改
        EditGame,             // 编辑游戏
        ChangeGameDIContent,        //游戏界面内容修改
        EditGameData,           //修改游戏数据
        ChangeGameTitle,        //游戏标题修改
        EditMaskImage,        //遮罩层信息修改

        TestQuestion,       // 测试题目
        FloodFiller,
        // Names the history operators and their parameters use; a parameter and its operator share one value.
        LineItemCreate = CreateDelete,
        /// <summary>
        /// Add, LineItemCreate and CreateDeleteItem equal CreateDelete (0), the default value, so
        /// an uninitialised action reads as CreateDelete.
        /// </summary>
        CreateDeleteItem = CreateDelete,
        Add = CreateDelete,
        /// <summary>
        /// Move, Resize, Rotate, MoveItem and the other movement names all equal MoveResizeRotate
        /// (1), so the value alone does not say which of the three happened.
        /// </summary>
        MoveResize = MoveResizeRotate,
        MOVE_RESIZE_ROTATE = MoveResizeRotate,
        Move = MoveResizeRotate,
        MoveItem = MoveResizeRotate,
        Moving = MoveResizeRotate,
        OperationRotate = MoveResizeRotate,
        Resize = MoveResizeRotate,
        ResizeElement = MoveResizeRotate,
        Rotate = MoveResizeRotate,
        拖拽操作 = MoveResizeRotate,
        Shadow = SWShadow,
        CHANGE_SHADOW = SWShadow,
        MediaAddSource = MediaPoint,
        Config = MediaPoint,
        Media = MediaPoint,
        MediaLocation = MediaPoint,
        PageImgBack = Background,
        CHANGE_BACKGROUND = Background,
        ChangePlayMode = MediaPlayMode,
        Ungroup = UnGroup,
        UNGROUP = UnGroup,
        /// <summary>
        /// PageAdd, PageDelete, ADD_GAME, INSERT, Create and Update all equal PageUpdate (10). The
        /// action value alone does not say whether a page was added or removed.
        /// </summary>
        PageAdd = PageUpdate,
        PageDelete = PageUpdate,
        ADD_GAME = PageUpdate,
        INSERT = PageUpdate,
        Create = PageUpdate,
        Update = PageUpdate,
        Sort = PageSort,
        PageLayout = UpdateLayout,
        Format = UpdateLayout,
        LineColor = SWLine,
        LineChangeProperty = SWLine,
        MediaAddSourceUndo = ImageVideoSource,
        ModifyMediaSource = ImageVideoSource,
        ResetMedia = ImageVideoSource,
        MusicAddSource = MusicSource,
        ContentEditing = MusicSource,
        MusicAdd = MusicSource,
        ChsTableSeting = SWChsEnTableSetting,
        ChsEnTableSetting = SWChsEnTableSetting,
        LinePointChange = SWLinePointChange,
        LineChangePoint = SWLinePointChange,
        EraseStrokeOperation = EraseStroke,
        CreateStroke = CreateOrDeleteStroke,
        ShapeEdit = SWShape,
        ShapeChangeProperty = SWShape,
        ChsEnTableContent = SWChsEntableContent,
        LineColorChange = StrokeColor,
        CHANGE_STROKE_COLOR = StrokeColor,
        LineThicknessChange = StrokeThickness,
        CHANGE_STROKE_THICKNESS = StrokeThickness,
        FillColorChange = FillColor,
        DefaultColor = FillColor,
        TextItemEditing = TextItemDocument,
        TextArticalChange = TextItemDocument,
        LinkSet = SWLink,
        Link = SWLink,
        OpacityChange = SWOpacityLayerLock,
        OPACITY_LAYER_LOCK = SWOpacityLayerLock,
        CustomShapePointChanged = SWCustomShape,
        CustomShapeChangeColor = SWCustomShape,
        StrokeBoundsMoveResize = SWStrokeBouds,
        StrokeBoundsMoveResizeRotateOperation = SWStrokeBouds,
        TeachingShapeRotated = RotateTeachingShape,
        ShapeRotateAngleChange = RotateTeachingShape,
        ErasableShapeRotated = RotateErasableShape,
        Erasable_Rotate = RotateErasableShape,
        EraseShpeItem = EraseItem,
        EraseShapeGeometryDataChange = EraseItem,
        AlignSet = Align,
        MediaContainerEnlageHight = MediaWin,
        MediaWinState = MediaWin,
        RegularPolygonCreated = SWPolygon,
        PolygonChangeProperty = SWPolygon,
        RegularPolygonRotated = SWPolygonPointChange,
        PolygonChangePoint = SWPolygonPointChange,
        GeometryAngleChange = ShowAngle,
        CHANGE_SHOW_ANGLE = ShowAngle,
        GeometryCircleRadiusChanged = SWGeometryCircle,
        GeometryCircle = SWGeometryCircle,
        GeometryCircleSizeChanged = SWGeometryCircleChange,
        GeometryCircleChange = SWGeometryCircleChange,
        MapTreeChangeStyle = SWMapTreeStyle,
        ResetMapTreeStyle = SWMapTreeStyle,
        BranchChangeStyle = SWBranchStyle,
        BranchStyle = SWBranchStyle,
        NodeContentChangeStyle = SWNodeContentStyle,
        MapNodeContentStyle = SWNodeContentStyle,
        NodeExpandChanged = ExpandNodeState,
        MapTree = MapTreeDocument,
        TableSplitCell = TableUnmergeCell,
        /// <summary>
        /// MathFunctionPointChanged is ExternalFormula. MathFunction and MathFunctionTypeChanged
        /// below are MathFunctionDataChanged instead.
        /// </summary>
        MathFunctionPointChanged = ExternalFormula,
        /// <summary>
        /// TableCellTextColor shares the value of TableAddRowColumn.
        /// </summary>
        TableCellTextColor = TableAddRowColumn,
        TableAddRowOrColumn = TableAddRowColumn,
        TableRowDelete = TableDeleteRow,
        AdFormulaResize = TableDragBorderResize,
        TableRowColumnResize = TableDragBorderResize,
        RenameNodeMedia = NodeMediaRename,
        TableBorderStyle = TableBoder,
        TABLE_BORDER = TableBoder,
        TableThemeChanged = TableTheme,
        TableCellBackgroundChanged = TableCellBackground,
        TableColumnDelete = TableDeleteColumn,
        NodeMediaDelete = NodeMediaRemove,
        RemoveNodeMedia = NodeMediaRemove,
        NodeMediaAddSource = NodeMediaCreate,
        CreateNodeMedia = NodeMediaCreate,
        NodeMediaLocationChanged = NodeMediaChangePosition,
        ChangeNodeMediaPosition = NodeMediaChangePosition,
        IndexChangedMapNode = NodeIndexChanged,
        TableCellContent = TableCellDocument,
        TableCellDocumentChange = TableCellDocument,
        NodeRemarkTextChange = NodeRemarkTextChanged,
        RemarkChanged = NodeRemarkTextChanged,
        MathFunctionTypeChanged = MathFunctionDataChanged,
        MathFunction = MathFunctionDataChanged,
        MathFunctionInternalChanged = MathFunctionInternalChange,
        MathFunctionInternal = MathFunctionInternalChange,
        LineSegmentInternalChanged = LineSegmentInternalChange,
        CodeChanged = LineSegmentInternalChange,
        Geometry3DInternalChanged = Geometry3DInternalChange,
        Geometry3DInternalValue = Geometry3DInternalChange,
        Geometry3DBorderThicknessChanged = Geometry3DBorderThicknessOperate,
        Geometry3DBorderThickness = Geometry3DBorderThicknessOperate,
        Geometry3DFrustumRadiusChanged = SetG3DFrustumRadius,
        Geometry3DFrustumRadius = SetG3DFrustumRadius,
        Geometry3DExpandPackChanged = Geometry3DExpansionPackOperate,
        Geometry3DExpandCube3DPack = Geometry3DExpansionPackOperate,
        NodeRemarkCreate = CreateNodeRemark,
        TableSizeChanged = TableSize,
        /// <summary>
        /// TableCellMerged shares the value of TableSize, not that of TableMergeCell.
        /// </summary>
        TableCellMerged = TableSize,
        AddMapNode = AddRemoveNode,
        AddRemoveMapNode = AddRemoveNode,
        UpdateSummaryNode = UpdateSummary,
        ResetSummaryNode = UpdateSummary,
        TableCellHeightChanged = TableAdjustHeight,
        TABLE_ADJEST_HEIGHT = TableAdjustHeight,
        TableCellWidthChanged = TableAdjustWidth,
        TABLE_ADJEST_WIDTH = TableAdjustWidth,
        TableRowDrop = TableDropRow,
        TableRowDropOrDrag = TableDropRow,
        TableColumnDrop = TableDropColumn,
        TableColumnDropOrDrag = TableDropColumn,
        OneByOneExpandNode = ExpandOneByOne,
        ExpandOnyByOne = ExpandOneByOne,
        LineSegmentStyle = LineSegmentStyleOperate,
        ChangeElementStyleProperty = LineSegmentStyleOperate,
        LineSegmentPointChanged = LineSegmentPointChange,
        ChangeElementRect = LineSegmentMoveResize,
        ChangeClone = SWClone,
        RemoveAnimation = RemoveItemAnimation,
        AxisAnimationFlowDirection = AnimationDirection,
        AnimationItemProperty = ItemAnimationProperty,
        AnimationEffect = ChangedAnimation,
        PathAnimationAdjusterMove = PathAnimationMirrorPoint,
        EditAnimationPathOperation = PathAnimationMirrorPoint,
        MaskableItemSetMaskedLayer = SetMaskedLayer,
        ClearLayer = SetMaskedLayer,
        LinkTable = SWMapTreeLink,
        TreeLinkEdit = SWMapTreeLink,
        /// <summary>
        /// UpdateMapTreeValue and INVERT_TYPE equal SetInverted.
        /// </summary>
        UpdateMapTreeValue = SetInverted,
        INVERT_TYPE = SetInverted,
        CurvePointChanged = SWCurvePointChange,
        BezierChangePoint = SWCurvePointChange,
        ContentVerticalAlign = ContentVerticalAlignChange,
        IndentsBulletsNumbering = DocIndentOpr,
        DocIndent = DocIndentOpr,
        TableCellContentVerticalAlign = TableCellContentVerticalAlignOpr,
        CellContentVerticalAlignChanged = TableCellContentVerticalAlignOpr,
        StarModelInternalChanged = StarModelInternalChange,
        CHANGE_STARMODELINTERNAL = StarModelInternalChange,
        ImageBoundsChanged = ImageBounds,
        ClippingImageInfoChanged = ClippingImageInfo,
        RecordClipping = OpenClippingEditor,
        ImageFrameChanged = ImageFrame,
        TableCellShadeVisibilityChanged = TableCellShadeVisibilitySpr,
        TABLE_CELL_SHADE = TableCellShadeVisibilitySpr,
        MapTreeShadeVisibilityChanged = NodeMaskShadeVisibilityOpr,
        SetNodeShadeVisibility = NodeMaskShadeVisibilityOpr,
        NodeMusicSelPartItemCreate = CreateDeleteMusicSelPartItem,
        MusicSelPartCreateOrDelete = CreateDeleteMusicSelPartItem,
        NodeMusicSelPartItemUpdate = UpdateMusicSelPartItem,
        UpdateMusicSelPartInfo = UpdateMusicSelPartItem,
        ChartPropertiesChanged = UpdateChartProperty,
        UpdateChartPropertyOperation = UpdateChartProperty,
        ChartDataChanged = ChangeChartData,
        ChangeChartDataOperation = ChangeChartData,
        TextImageEmbed = TextImageEmbedTypeToOtherTypeOpr,
        TextImageEmbedTypeLayoutTypeToOther = TextImageEmbedTypeToOtherTypeOpr,
        TextImageType = TextImageUnEmbedTypeConvertOpr,
        TextUnEmbedLayoutTypeConvert = TextImageUnEmbedTypeConvertOpr,
        TextImageDrawed = TextUnEmbedImageDeleteOpr,
        TextUnEmbedDelete = TextUnEmbedImageDeleteOpr,
        TextImageMoveResize = TextUnEmbedImageMoveResizeOpr,
        TextUnEmbedImageMoveResizeOperation = TextUnEmbedImageMoveResizeOpr,
        CreateCurtain = CreateDeleteCurtain,
        CurtainMoveResize = MoveResizeCurtain,
        CreateOrDeleteStrokeCurtain = CreateOrDeleteCurtainStroke,
        CreateOrDeleteCurtainStrokeOperation = CreateOrDeleteCurtainStroke,
        EraseStrokeCurtain = EraseCurtainStroke,
        EraseStrokeCurtainOperation = EraseCurtainStroke,
        VerticalTextMove = VerticalTextItemOpr,
        VerticalTextLayoutTypeChange = VerticalTextItemOpr,
        PageRatioChanged = PageRatio,
        ConvertRatio = PageRatio,
        MaskableItemMarkChanged = EraseMaskableItemOpr,
        MaskableItem = EraseMaskableItemOpr,
        GameDIBgChanged = ChangeGameDIBackground,
        ChangeGameDIBg = ChangeGameDIBackground,
        GameImgChanged = ChangeGameDIImage,
        ChangeGameImg = ChangeGameDIImage,
        GameStyleChanged = ChangeGameStyle,
        ChangeGameInfo = ChangeGameTitle,
        QuestionItemCreate = TestQuestion,
        /// <summary>
        /// Question here equals TestQuestion. SWElementType has its own Question member, and
        /// because the two enums are separate types they cannot be compared without a cast.
        /// </summary>
        Question = TestQuestion,
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    public enum SWOperationType
    {
        #region 选择、擦除
        /// <summary>
        /// Regions group the members but do not affect numbering. The values run from BoxSelection
        /// 0 to BPen 26, with Pen at 4, GestrueZoom at 6, LaserPen at 9 and HandWritingPen at 20.
        /// </summary>
        BoxSelection,                               // 框选
        PathSelection,                              // 路径选择
        CircleEraser,                               // 圆形橡皮
        PointEraser,                                // 点橡皮

        #region 笔迹
        Pen,                                        // 铅笔
        SoftPen,                                    // 软笔
        #endregion
        #endregion

        #region 手势 预览 手写板(应用此两个操作两个时，会出面板，不应该作为“当前操作类型”利于管理)
        GestrueZoom,                                // 手势
        Preview,                                    // 预览
        Gestureboard,                               // 手写板
        #endregion

        #region 激光笔
        LaserPen,                                   // 激光笔
        #endregion

        #region 画笔
        TexturePen,                                 // 纹理笔
        ImagePen,                                   // 图片笔
        HighlightPen,                               // 荧光笔
        FountainPen,                                // 钢笔
        RainbowPen,                                 // 彩虹笔
        ShapeRecognition,                           // 形状识别
        #endregion

        #region 美术(应用此操作时，会出面板，不应该作为“当前操作类型”利于管理)
        PaintPencil,                                // 美术铅笔
        PaintInkPen,                                // 美术钢笔
        PaintBrushPen,                              // 美术毛笔
        PaintCorrectionPen,                         // 美术修正笔
        #endregion

        #region 手写
        HandWritingPen,                             // 手写笔(应用此操作时，会出面板，不应该作为“当前操作类型”利于管理)
        #endregion
        ShapeRecognitionControl,
        Touch,
        PageCompare,
        Navigation,
        CommentMode,
        BPen,
        // Names the toolbars and canvases use; each pen maps to the renderer PenCanvas or PenAndEraserCanvas draws it with.
        None = BoxSelection,
        /// <summary>
        /// None, Control, Reset, ORDINARY, Single and SelectMode equal BoxSelection (0), the
        /// default. Default and Default_Pointer equal PathSelection (1) instead.
        /// </summary>
        Control = BoxSelection,
        Reset = BoxSelection,
        ORDINARY = BoxSelection,
        RectangleSelector = BoxSelection,
        Single = BoxSelection,
        Selector = PathSelection,
        Geometry = PathSelection,
        DrawMath = PathSelection,
        FillColorSelector = PathSelection,
        SELECTION = PathSelection,
        PathSelector = PathSelection,
        SquareSelector = PathSelection,
        Certainty_Selection = PathSelection,
        AnimSelector = PathSelection,
        Default = PathSelection,
        Default_Pointer = PathSelection,
        HistoryStep = PathSelection,
        移动 = PathSelection,
        SelectMode = BoxSelection,
        CrossMode = PathSelection,
        ClearSquare = CircleEraser,
        CircleEraserMode = CircleEraser,
        Hitech = CircleEraser,
        ClearRectangle = PointEraser,
        EraserMode = PointEraser,
        Pencil = Pen,
        PencilMode = Pen,
        WritingDefault = Pen,
        硬笔迹 = Pen,
        Ink = Pen,
        Certainty_Pen = Pen,
        DrawClassicLine = Pen,
        Mark = Pen,
        ExtensionZhinengbi = Pen,
        /// <summary>
        /// Highlight is Pen (4), HighLight is PaintInkPen (17), and HighlightPen is its own member
        /// (12). Highlight and HighLight differ only in the case of one letter, so any lookup that
        /// ignores case finds two candidates.
        /// </summary>
        Highlight = Pen,
        Settings = Pen,
        Comment = Touch,
        SoftPenMode = SoftPen,
        WritingSoftPen = SoftPen,
        软笔迹 = SoftPen,
        /// <summary>
        /// SmallLaser is SoftPen (5) and BigLaser is FountainPen (13). LaserPen (9) has only
        /// LebelMode and WritingReactangle as aliases.
        /// </summary>
        SmallLaser = SoftPen,
        DrawHightlightLine = SoftPen,
        /// <summary>
        /// GestureZoom and GestrueZoom are two spellings of the same value (6).
        /// </summary>
        GestureZoom = GestrueZoom,
        Zoom = GestrueZoom,
        /// <summary>
        /// Move, Select and Selection equal Gestureboard (8), while SELECTION is PathSelection (1).
        /// Selection and SELECTION therefore hold different values.
        /// </summary>
        Move = Gestureboard,
        Select = Gestureboard,
        Selection = Gestureboard,
        LebelMode = LaserPen,
        WritingReactangle = LaserPen,
        TextrueBrush = TexturePen,
        PenwithTexture = TexturePen,
        WritingTexturePen = TexturePen,
        ObjectBrush = ImagePen,
        PenwithImage = ImagePen,
        WritingImagePen = ImagePen,
        Marker = HighlightPen,
        Scratch = HighlightPen,
        WritingHighlightPen = HighlightPen,
        荧光笔 = HighlightPen,
        BigLaser = FountainPen,
        FountainMode = FountainPen,
        WritingFoutainPen = FountainPen,
        钢笔 = FountainPen,
        Shadow = RainbowPen,
        FingerIdentification = ShapeRecognition,
        WritingPaintPen = PaintPencil,
        HighLight = PaintInkPen,
        WritingPaintStructured = PaintInkPen,
        BrushPen = PaintBrushPen,
        WritingPaintTexture = PaintBrushPen,
        /// <summary>
        /// Eraser is PaintCorrectionPen (19). CircleEraserMode and Hitech are CircleEraser (2), and
        /// EraserMode and ClearRectangle are PointEraser (3).
        /// </summary>
        Eraser = PaintCorrectionPen,
        WritingPaintImage = PaintCorrectionPen,
        AutoPath = HandWritingPen,
        DrawLine = HandWritingPen,
        手写笔 = HandWritingPen,
        GestureRecognition = ShapeRecognitionControl,
    }

    /// <summary>
    /// 星体类型
    /// </summary>
    public enum SWStarType
    {
        /// <summary>
        /// Sun 0 through Neptune 9 in implicit order, with no aliases. New bodies added at the end
        /// leave these values unchanged.
        /// </summary>
        Sun,
        Mercury,
        Venus,
        Earth,
        Moon,
        Mars,
        Jupiter,
        Saturn,
        Uranus,
        Neptune,//以上为已实现星体
                //其他保留
    }

    /// <summary>
    ///艺术字类型
    /// </summary>
    public enum SWWordArtType
    {
        /// <summary>
        /// DropShadow 0 (the default), Shine 1, Reflection 2.
        /// </summary>
        DropShadow,     //阴影
        Shine,          //发光
        Reflection,     //倒影

    }

    /// <summary>
    ///艺术字纹理类型
    /// </summary>
    public enum SWWordTexture
    {
        /// <summary>
        /// Texture1 is 0, so each value is one less than its digit.
        /// </summary>
        Texture1,//纹理1
        Texture2,//纹理2
        Texture3//纹理3
    }

    /// <summary>
    /// 内嵌图片显示类型
    /// </summary>
    public enum TextItemImageType
    {
        /// <summary>
        /// EmbedImage 0 (the default), AboveText 1, UndergroundImage 2.
        /// </summary>
        EmbedImage,             // 内嵌图片
        AboveText,              // 图片在文本之上,和原有的机制一样
        UndergroundImage,       // 图片在文本之下，和词语游戏的游戏配对的图文显示处理模式
        // Names other parts use for the members above.
        Embed = EmbedImage,
        /// <summary>
        /// Embed and Inline equal EmbedImage. UnEmbed, Flow and LeftRight equal AboveText (1).
        /// Override equals UndergroundImage (2).
        /// </summary>
        Inline = EmbedImage,
        UnEmbed = AboveText,
        Flow = AboveText,
        LeftRight = AboveText,
        Override = UndergroundImage,
    }
    /// <summary>
    /// 工具类型
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ToolsType
    {
        /// <summary>
        /// Implicit values run from Magnifier 0 to Shotscreen 29. EnumDescriptionTypeConverter
        /// turns each value into the text of its Description. ScreenShot (2) and Shotscreen (29)
        /// are separate members with different descriptions.
        /// </summary>
        [Description("放大镜")]
        Magnifier,
        [Description("助教板")]
        TeachingBoard,
        [Description("截图")]
        ScreenShot,
        [Description("计时器")]
        Timer,
        [Description("多媒体")]
        MultiMedia,
        [Description("视频展台")]
        Camera,
        [Description("聚光灯")]
        Spotlight,
        [Description("课堂点评")]
        Comment,
        [Description("作业")]
        Homework,
        [Description("资源中心")]
        ResourceCenter,
        [Description("录播")]
        Recorder,
        [Description("数学函数")]
        MathFunction,
        [Description("化学方程式")]
        ChemicalFormula,
        [Description("汉字")]
        ChineseCharacter,
        [Description("四线格")]
        FourWireLattice,
        [Description("直尺")]
        Ruler,
        [Description("三角尺30")]
        TriangularRuler30,
        [Description("三角尺45")]
        TriangularRuler45,
        [Description("量角器")]
        Protractor,
        [Description("圆规")]
        Compasses,
        [Description("π公式")]
        PiFormula,
        [Description("立方体")]
        Cube,
        [Description("圆柱体")]
        Cylinder,
        [Description("圆锥体")]
        Cone,
        [Description("圆")]
        Circle,
        [Description("线段")]
        LineSegment,
        [Description("多边形")]
        Polygon,
        [Description("美术画板")]
        Palette,
        [Description("透视工具")]
        PerspectiveTool,
        [Description("截屏")]
        Shotscreen,
        // Names other parts use for the members above; each repeats its member's Description,
        // because the converter may be handed either name for the same value.
        [Description("助教板")]
        EasyBoard = TeachingBoard,
        /// <summary>
        /// Each alias is a field of its own, so Enum.GetValues returns one entry per name, aliases
        /// included. An array built from it by EnumBindingSourceExtension contains TeachingBoard,
        /// Timer and the other aliased values twice.
        /// </summary>
        [Description("计时器")]
        Clock = Timer,
        [Description("多媒体")]
        FileExplore = MultiMedia,
        [Description("透视工具")]
        XRayed = PerspectiveTool,
        [Description("作业")]
        HomeWork = Homework,
        [Description("资源中心")]
        ResourcesCenter = ResourceCenter,
        [Description("化学方程式")]
        Chemistry = ChemicalFormula,
        [Description("汉字")]
        ChineseTable = ChineseCharacter,
        [Description("四线格")]
        EnglishTable = FourWireLattice,
        [Description("圆规")]
        Compass = Compasses,
        [Description("π公式")]
        MachinedFormula = PiFormula,
        [Description("美术画板")]
        PaintBoard = Palette,
    }

    /// <summary>
    /// 立方体扩充形式
    /// </summary>
    public enum Cube3DExpansionType
    {
        /// <summary>
        /// None 0 through ThreeThree 11, with None as the default. OnlySurface is None.
        /// </summary>
        None,
        OneFourOne1,
        OneFourOne2,
        OneFourOne3,
        OneFourOne4,
        OneFourOne5,
        OneFourOne6,
        TwoThreeOne1,
        TwoThreeOne2,
        TwoThreeOne3,
        TwoTwoTwo,
        ThreeThree,
        // Names other parts use for the members above.
        OnlySurface = None,
        /// <summary>
        /// FloorPlaneExpand and From0_1ToCenterTopAndBottom both equal OneFourOne1 (1). The other
        /// layouts have no alias.
        /// </summary>
        FloorPlaneExpand = OneFourOne1,
        From0_1ToCenterTopAndBottom = OneFourOne1,
    }

    /// <summary>
    /// 提示框类型，为保证能用switch，注意称先后从0排列
    /// </summary>
    public enum RegisterLoginType
    {
        /// <summary>
        /// LoginWindow 0 through ByWindowLogin 6. A switch may carry only one label per value, so
        /// Login and LoginWindow cannot both appear as case labels in the same switch; the compiler
        /// rejects the duplicate.
        /// </summary>
        LoginWindow,//登录界面
        RegisterWindow,//注册界面
        RetrievePasswordWindow,//找回密码
        InfoSettingWindow,//完善信息
        QrCodeWindow,//扫码登录界面
        ByEntranceLogin,//入口模式登录
        ByWindowLogin,//窗口模式登录
        // Names other parts use for the members above.
        Login = LoginWindow,
        Register = RegisterWindow,
        Retrieve = RetrievePasswordWindow,
        /// <summary>
        /// WeChatLogin is QrCodeWindow (4). 教材点讲, RegisterOrLogin and EntranceLogin are
        /// ByEntranceLogin (5). InfoSettingWindow and ByWindowLogin have no alias.
        /// </summary>
        WeChatLogin = QrCodeWindow,
        EntranceLogin = ByEntranceLogin,
        教材点讲 = ByEntranceLogin,
        RegisterOrLogin = ByEntranceLogin,
    }

    /// <summary>
    /// 消息定义
    /// </summary>
    public enum ProcessMessage
    {
        /// <summary>
        /// 显示窗口
        /// </summary>
        ShowWnd = 0x9113,

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        HideWnd = 0x9114,

        /// <summary>
        /// 动画完成
        /// </summary>
        AnimationEnd = 0x9115,

        /// <summary>
        /// Every member here has an explicit hexadecimal value, so reordering members leaves the
        /// values unchanged. A member added at the end without a value would take the previous
        /// value plus one, which is 0x9123 after PPTHelperLoaded.
        /// </summary>
        KeyDownB = 0x9116,
        KeyDownPageUp = 0x9117,
        KeyDownPageDown = 0x9118,
        KeyDownEsc = 0x9119,

        KeyDownShiftF5 = 0x9120,

        KeyDownAnyOtherKey = 0x9121,

        PPTHelperLoaded = 0x9122,
    }

    /// <summary>
    /// None 0 through SwitchCubeExpandType 8, with None as the default. Each of the other eight
    /// members has exactly one alias, for example Rotate for Rotate3D (3) and WaitingExpand for
    /// SwitchCubeExpandType (8).
    /// </summary>
    public enum Geometry3DOprMode
    {
        None,           // 无
        Draw3D,         // 绘制立体图
        AdjustSize,     // 调整立体图尺寸
        Rotate3D,       // 旋转3D立体图
        FillRegion,     // 填充区域
        Expanding,     // 展开
        Packing,     // 合取一起
        TeachingCreate3D, // 讲课系统创建盒子
        SwitchCubeExpandType, // 切换立方体，展开形式
        // Names other parts use for the members above.
        Create = Draw3D,
        Adjust = AdjustSize,
        Rotate = Rotate3D,
        Fill = FillRegion,
        Expand = Expanding,
        Pack = Packing,
        TeachingCreate = TeachingCreate3D,
        WaitingExpand = SwitchCubeExpandType,
    }

    /// <summary>
    /// 反色类型
    /// </summary>
    public enum InvertedType
    {
        /// <summary>
        /// None is 0. The other nine come in three groups, one per gap (0, 4, 8), each ordered
        /// Zero, Half, All. So value = 1 + 3 × group index + position in group, and HalfWith4Gap is
        /// 1 + 3 + 1 = 5.
        /// </summary>
        None,                   // 无
        ZeroWith0Gap,           // 0度反色，完整填充，0间隔                                     
        HalfWith0Gap,           // 0度半填充，0间隔                                
        AllWith0Gap,            // 0度全填充，0间隔

        ZeroWith4Gap,           // 0度反色，完整填充，4间隔
        HalfWith4Gap,           // 0度半填充，4间隔                                
        AllWith4Gap,            // 0度全填充，4间隔

        ZeroWith8Gap,           // 0度反色，完整填充，8间隔                              
        HalfWith8Gap,           // 0度半填充，8间隔                                
        AllWith8Gap,            // 0度全填充，8间隔
    }

    /// <summary>
    /// 作交互的类型
    /// </summary>
    public enum OperationInteractiveType
    {
        #region 应用交互
        /// <summary>
        /// 助教模式
        /// </summary>
        SWAppTeaching = 1,
        /// <summary>
        /// 移动版
        /// </summary>
        SWAppMobile = 2,
        /// <summary>
        /// 全屏互动
        /// </summary>
        SWAppScreensInteraction = 3,
        #endregion

        #region 助教工具
        /// <summary>
        /// PPT助手工具
        /// </summary>
        SWFunPPTTools = 1001,
        /// <summary>
        /// 视频展台工具
        /// </summary>
        SWFunCamera = 1002,
        /// <summary>
        /// 轻标注工具
        /// </summary>
        SWFunEasyBoard = 1003,
        /// <summary>
        /// 思维导图工具
        /// </summary>
        SWFunMindMapTree = 1004,
        /// <summary>
        /// 语数表格工具
        /// </summary>
        SWFunTable = 1005,
        /// <summary>
        /// 课堂点评工具
        /// </summary>
        SWFunComments = 1006,
        /// <summary>
        /// 资源中心工具
        /// </summary>
        SWFunResourceCentre = 1007,
        /// <summary>
        /// 录播工具
        /// </summary>
        SWFunRecordBroadcast = 1008,
        /// <summary>
        /// 作业工具
        /// </summary>
        SWFunHomeWork = 1009,
        /// <summary>
        /// 分享工具
        /// </summary>
        SWFunShare = 1010,
        /// <summary>
        /// 电子书工具
        /// </summary>
        SWFunEBook = 1011,
        #endregion
        /// <summary>
        /// No member is 0, so default(OperationInteractiveType) has no name. The application
        /// members use 1 to 3 and the tool members start at 1001; these members continue that block
        /// with 1012 to 1018.
        /// </summary>
        打开私信 = 1012,
        登录云教研 = 1013,
        进入轻备课 = 1014,
        ViewLocalAttend = 1015,
        AddControl = 1016,
        AddLabel = 1017,
        RemotelyLogout = 1018,
        // Names other parts use for the members above.
        PPT资源中心 = SWFunResourceCentre,
        /// <summary>
        /// 启动视频白板 and 启动化学展台 both equal SWFunCamera (1002). PersonComment and BackgroundComment
        /// equal SWFunComments (1006). HsjkShare and 学生画板分享 equal SWFunShare (1010).
        /// </summary>
        启动视频白板 = SWFunCamera,
        启动化学展台 = SWFunCamera,
        启动录播 = SWFunRecordBroadcast,
        提交录课 = SWFunRecordBroadcast,
        学生画板分享 = SWFunShare,
        HsjkShare = SWFunShare,
        打开作业比较 = SWFunHomeWork,
        SeeCompareHomeWork = SWFunHomeWork,
        进入电子课本 = SWFunEBook,
        PersonComment = SWFunComments,
        BackgroundComment = SWFunComments,
    }

    /// <summary>
    /// 属性面板类型
    /// </summary>
    public enum OptionPanelType
    {
        /// <summary>
        /// None 0, then Common 1 through Game 7 in declaration order.
        /// </summary>
        None,
        /// <summary>
        /// 通用属性面板
        /// </summary>
        Common,
        /// <summary>
        /// 元素属性面板
        /// </summary>
        Element,
        /// <summary>
        /// 页面设置面板
        /// </summary>
        Page,
        /// <summary>
        /// 布局属性面板
        /// </summary>
        Layout,
        /// <summary>
        /// 动画属性面板
        /// </summary>
        Animation,
        /// <summary>
        /// 文本属性面板
        /// </summary>
        TextFormat,
        /// <summary>
        /// 游戏属性面板
        /// </summary>
        Game,
        // Names other parts use for the members above.
        Mirror = Layout,
        /// <summary>
        /// Mirror above is Layout (4), and TextStyle is TextFormat (6).
        /// </summary>
        TextStyle = TextFormat,
    }

    /// <summary>
    /// 页面尺寸操作类型
    /// </summary>
    public enum PageConvertRatioType
    {
        /// <summary>
        /// 转4:3 - 保留
        /// </summary>
        tofourkeep,
        /// <summary>
        /// 转4:3 - 转换缩放内容
        /// </summary>
        tofourchange,
        /// <summary>
        /// 转16:9 - 不变
        /// </summary>
        tosixkeep,
        /// <summary>
        /// 转16:9 - 转换缩放内容
        /// </summary>
        tosixchange,
        // Each item names the four conversions in its own ConvertRatio: 4:3 keep, 4:3 scaled, 16:9 keep, 16:9 scaled.
        AfterTo169 = tofourkeep,
        /// <summary>
        /// The enum has only four values, 0 to 3, so every name below compares equal to the primary
        /// member it aliases. The default, 0, is tofourkeep together with all of its aliases.
        /// </summary>
        AfterTo43KeepContent = tosixkeep,
        AfterTo43NotKeepContent = tosixchange,
        Ratio4To3 = tofourkeep,
        Ratio3To4 = tofourchange,
        Ratio5To4V = tosixkeep,
        Ratio5To4 = tosixchange,
        Ratio_4x3 = tofourkeep,
        Ratio_18x64 = tosixkeep,
        Ratio_32x9 = tosixchange,
        WideToStandard = tofourkeep,
        WideToStandardScaled = tofourchange,
        StandardToWide = tosixkeep,
        StandardToWideScaled = tosixchange,
        Ratio43To169 = tofourkeep,
        Ratio169To43 = tofourchange,
        Ratio169To169 = tosixkeep,
        Ratio169To169Remain = tosixchange,
        FourThreeToSixteenNine = tofourkeep,
        FourThreeToEqualRatio = tofourchange,
        SixteenNineToFourThree = tosixkeep,
        SixteenNineToEqualRatio = tosixchange,
        Hor169To43 = tofourkeep,
        Hor169To43AndSmallObj = tofourchange,
        Hor43To169 = tosixkeep,
        Hor43To169AndBigObj = tosixchange,
        Origal860x = tofourkeep,
        Origal960x = tofourchange,
        Origal1280x = tosixkeep,
        Origal960x540 = tosixchange,
        AllToSixteen = tofourkeep,
        AllToFour = tofourchange,
        FourToSixteen = tosixkeep,
        FourToAll = tosixchange,
        From16_9To4_3 = tofourkeep,
        From16_9To1_1 = tofourchange,
        From4_3To16_9 = tosixkeep,
        From4_3To1_1 = tosixchange,
        Type16_9_to_16_10 = tofourkeep,
        Type16_9_to_4_3 = tofourchange,
        Type16_9_to_D = tosixkeep,
        Type4_3_to_16_9 = tosixchange,
        LargerConvertToStandard = tofourkeep,
        LargerConvertToSmaller = tofourchange,
        SmallerConvertToStandard = tosixkeep,
        SmallerConvertToLarger = tosixchange,
        IpadPort2MSEdu = tofourkeep,
        Ipad2MSEdu = tofourchange,
        MSEduPort2Ipad = tosixkeep,
        MSEdu2Ipad = tosixchange,
        SomeWizard = tofourkeep,
        Wizard = tofourchange,
        Teacher = tosixkeep,
        Tape = tosixchange,
        /// <summary>
        /// SixteenToTen and TenToSixteen form a pair of two, aliasing only tofourchange (1) and
        /// tosixchange (3).
        /// </summary>
        SixteenToTen = tofourchange,
        TenToSixteen = tosixchange,
        A4To43 = tofourkeep,
        A4To169 = tofourchange,
        _43ToA4 = tosixkeep,
        _169ToA4 = tosixchange,
        Pad_E209_PC = tofourkeep,
        Pad_E110_PC = tofourchange,
        PC_Pad_E209 = tosixkeep,
        PC_Pad_E110 = tosixchange,
        The16_9Toding4_3 = tofourkeep,
        The16_10Toding4_3 = tofourchange,
        Thr4_3To16_9 = tosixkeep,
        Thr4_3To16_10 = tosixchange,
        /// <summary>
        /// sixteenToTen and tenToSixteen differ from SixteenToTen and TenToSixteen only in letter
        /// case, yet they hold different values. sixteenToTen is tofourkeep (0), while SixteenToTen
        /// is tofourchange (1).
        /// </summary>
        sixteenToTen = tofourkeep,
        sixteenToNine = tofourchange,
        tenToSixteen = tosixkeep,
        nineToSixteen = tosixchange,
        _4ConvertTo16 = tofourkeep,
        _4ConvertTo16Stretch = tofourchange,
        _16ConvertTo4 = tosixkeep,
        _16ConvertTo4Stretch = tosixchange,
    }

    /// <summary>
    /// 动画操作类型
    /// </summary>
    public enum AnimationOperaterType
    {
        /// <summary>
        /// 报错
        /// </summary>
        Error,
        /// <summary>
        /// 设置最大值
        /// </summary>
        SetMAX,
        /// <summary>
        /// 设置当前值
        /// </summary>
        SetValue,
        /// <summary>
        /// 设置进度条方式
        /// </summary>
        SetProgress,
        /// <summary>
        /// 开始动画
        /// </summary>
        Uploading,
        /// <summary>
        /// 压缩完成
        /// </summary>
        CompressComplete,
        /// <summary>
        /// 上传完成
        /// </summary>
        UploadComplete,
        /// <summary>
        /// 设置二维码地址
        /// </summary>
        SetQRCode,
        /// <summary>
        /// 显示二维码
        /// </summary>
        ShowQRCode,
        // Names other parts use for the members above.
        UploadError = Error,
        /// <summary>
        /// Error is 0 and the default, with UploadError as its alias. SetMAX 1, SetValue 2,
        /// SetProgress 3, Uploading 4, CompressComplete 5, UploadComplete 6, SetQRCode 7,
        /// ShowQRCode 8. Initialize, ChangeValue, SetCount, Reset, SetProgressBarMaxValue and
        /// TileTile all equal SetMAX.
        /// </summary>
        Initialize = SetMAX,
        ChangeValue = SetMAX,
        SetCount = SetMAX,
        Reset = SetMAX,
        SetProgressBarMaxValue = SetMAX,
        Percentage = SetValue,
        SetProgressBarValue = SetValue,
        Convert = SetProgress,
        HorizontalAnimat = SetProgress,
        GetProgress = SetProgress,
        Reseting = SetProgress,
        SetProgressBarValue_Add1 = SetProgress,
        TileTile = SetMAX,
        IsIndeterminant = SetProgress,
        Note = Uploading,
        UpLoad = Uploading,
        ShareUploading = Uploading,
        UploadCoursePromptBar = Uploading,
        PreSave = CompressComplete,
        /// <summary>
        /// UploadCompleted equals CompressComplete (5), while UploadComplete, one letter shorter,
        /// is 6. Play, LogoCompleted, UpLoadFinished and Share_OK all equal UploadComplete.
        /// </summary>
        UploadCompleted = CompressComplete,
        Play = UploadComplete,
        LogoCompleted = UploadComplete,
        UpLoadFinished = UploadComplete,
        Share_OK = UploadComplete,
        SubTitle = SetQRCode,
        /// <summary>
        /// Show here is ShowQRCode (8). AnimationType below has its own Show, which equals
        /// Evaluation.
        /// </summary>
        Show = ShowQRCode,
    }

    /// <summary>
    /// 动画类型
    /// </summary>
    public enum AnimationType
    {
        /// <summary>
        /// 有进度信息动画
        /// </summary>
        Progressbar = 0,
        /// <summary>
        /// 平台上传动画
        /// </summary>
        Upload,
        /// <summary>
        /// 非模态上传动画
        /// </summary>
        Sharing,
        /// <summary>
        /// 通用动画
        /// </summary>
        Noraml,
        /// <summary>
        /// 模态通用动画
        /// </summary>
        ModalUpload,
        /// <summary>
        /// 测评动画
        /// </summary>
        Evaluation,
        /// <summary>
        /// Secondary and EduVandioSoftware carry explicit values 6 and 7. Implicit numbering after
        /// Evaluation (5) would give the same numbers.
        /// </summary>
        Secondary = 6,
        EduVandioSoftware = 7,
        // Names the callers use; each overlay value here is one case in AnimationEventHelper.AddtoWin.
        CloseSave = Progressbar,
        /// <summary>
        /// CloseSave, Progress and ProgressBarTwo equal Progressbar (0), the default value.
        /// </summary>
        Progress = Progressbar,
        ProgressBarTwo = Progressbar,
        UploadShare = Upload,
        UploadFileWindow = Upload,
        UploadQRCode = Sharing,
        Share = Sharing,
        /// <summary>
        /// The twelve names from PrepareSave through CommonExportAni all equal Noraml (3).
        /// </summary>
        PrepareSave = Noraml,
        ApplePropagate = Noraml,
        Loading = Noraml,
        Refresh = Noraml,
        Indeterminate = Noraml,
        LoadingGIF = Noraml,
        ImageLoad = Noraml,
        StretchAndRotation = Noraml,
        AddMediaAsync = Noraml,
        OpenXND = Noraml,
        LandscapeWebsite = Noraml,
        CommonExportAni = Noraml,
        UploadAndCloseWin = ModalUpload,
        /// <summary>
        /// None is ModalUpload (4), so default(AnimationType) is Progressbar (0), not None.
        /// </summary>
        None = ModalUpload,
        UploadEvaluation = Evaluation,
        Show = Evaluation,
    }
}
