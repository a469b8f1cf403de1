/*
 * Acts as the bound view model behind the formula editor window. It holds the window, a history
 * record manager, three commands, several flags the view binds to, and seven palettes of
 * ready-made formula templates written as nested XML. The constructor wires editor events and must
 * keep its order: the history check reads the manager, and the palettes look up preview drawings
 * through the window. Each edit reaches Document_DocumentChanged, which flips the flags and, for
 * non-empty content, strips the outer XML wrapper and asks the history manager for matches. Cursor
 * moves scroll the editor sideways to keep the cursor visible. The insert command renders the
 * formula to a PNG file, records it in history and hands text, colour and image size back to the
 * window.
 */
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.View;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.FormulaEditor.Bizlogic;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using TalmeRen.Utilities;
using TalmeRen.Entity;
using System.Windows.Controls;
using TalmeRen.History;

namespace TalmeRen.FormulaEditor.Bizlogic
{
    /// <summary>
    /// Every bindable property raises PropertyChanged through NotificationObject's
    /// RaisePropertyChanged with a string literal, so renaming a property without renaming its
    /// string stops bound views from updating. The class reaches straight into named members of the
    /// window: EditorContainer, FormulaScrollViewer, MainViewBox, and colorButton1 to colorButton3.
    /// Those members must exist on MathFormulaWin with the types used below, or this class no
    /// longer compiles.
    /// </summary>
    public class MathFormulaWinBizlogic : NotificationObject
    {
        #region 字段
        /// <summary>
        /// Window
        /// </summary>
        private MathFormulaWin Owner;

        /// <summary>
        /// 初始内容模板
        /// </summary>
        public static string baseStr = "<MainModel><InsertModel></InsertModel></MainModel>";

        /// <summary>
        /// 历史记录管理器
        /// </summary>
        public HistoryRecordManager historyManager { get; set; }

        /// <summary>
        /// 是否显示历史记录
        /// </summary>
        private bool blShowHistory = false;
        /// <summary>
        /// True only while the history manager holds at least one item. CheckShowHistory is the
        /// only place in this class that sets it, once in the constructor and again after each
        /// insert.
        /// </summary>
        public bool BlShowHistory
        {
            get
            {
                return blShowHistory;
            }
            set
            {
                blShowHistory = value;
                // The field is written before the event is raised, so a binding that reads the
                // getter in response sees the new value. There is no equality check, so the event
                // fires even when the same value is assigned again; the other setters in this
                // class behave the same way.
                RaisePropertyChanged("BlShowHistory");
            }
        }

        /// <summary>
        /// 是否显示查询记录
        /// </summary>
        private bool blShowMatchHistory = false;
        /// <summary>
        /// Turned on by Document_DocumentChanged for any text that differs from baseStr and off for
        /// text equal to it. InsertToAppExecuted also turns it off after each insert, so the match
        /// panel is hidden until the next edit event.
        /// </summary>
        public bool BlShowMatchHistory
        {
            get
            {
                return blShowMatchHistory;
            }
            set
            {
                blShowMatchHistory = value;
                RaisePropertyChanged("BlShowMatchHistory");
            }
        }

        /// <summary>
        /// 是否显示编辑状态提示信息
        /// </summary>
        private bool blEditStatusTips = false;
        /// <summary>
        /// Starts true from the constructor and is set true again whenever the editor returns to
        /// the empty template. It is set false for any other content, so right after an edit event
        /// it is always the opposite of BlShowMatchHistory. An insert clears BlShowMatchHistory but
        /// leaves this flag untouched.
        /// </summary>
        public bool BlEditStatusTips
        {
            get
            {
                return blEditStatusTips;
            }
            set
            {
                blEditStatusTips = value;
                RaisePropertyChanged("BlEditStatusTips");
            }
        }

        /// <summary>
        /// 是否允许插入
        /// </summary>
        private bool blInsertEnable = false;
        /// <summary>
        /// Starts false, so inserting stays unavailable in bound views until the first edit event
        /// reports content different from baseStr. The class never reads this flag, and
        /// InsertToAppCommand is built without a CanExecute delegate, so the flag does not gate the
        /// command itself.
        /// </summary>
        public bool BlInsertEnable
        {
            get
            {
                return blInsertEnable;
            }
            set
            {
                blInsertEnable = value;
                RaisePropertyChanged("BlInsertEnable");
            }
        }
        /// <summary>
        /// 分式型
        /// </summary>
        private ObservableCollection<SymbolItemViewModel<string, DrawingImage>> fractionSymbolItems;
        /// <summary>
        /// Fraction palette with nine items, filled once by InitSymbolItems. Adding or removing
        /// items later notifies through ObservableCollection, while replacing the whole collection
        /// notifies through this setter.
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> FractionSymbolItems
        {
            get { return fractionSymbolItems; }
            set
            {
                fractionSymbolItems = value;
                RaisePropertyChanged("FractionSymbolItems");
            }
        }

        /// <summary>
        /// 上下角标型
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> uLSubscriptSymbolItems;
        /// <summary>
        /// Super/subscript palette with seven items. Its backing field uLSubscriptSymbolItems is
        /// public, so code that assigns the field directly instead of this property skips
        /// RaisePropertyChanged, and bound views keep showing the old collection.
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> ULSubscriptSymbolItems
        {
            get { return uLSubscriptSymbolItems; }
            set
            {
                uLSubscriptSymbolItems = value;
                RaisePropertyChanged("ULSubscriptSymbolItems");
            }
        }


        /// <summary>
        /// 根式型
        /// </summary>
        private ObservableCollection<SymbolItemViewModel<string, DrawingImage>> radicalFormulaSymbolItems;
        /// <summary>
        /// Radical palette with five items. Its backing field is private, like fractionSymbolItems,
        /// so it can only be replaced through this notifying setter.
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> RadicalFormulaSymbolItems
        {
            get { return radicalFormulaSymbolItems; }
            set
            {
                radicalFormulaSymbolItems = value;
                RaisePropertyChanged("RadicalFormulaSymbolItems");
            }
        }

        /// <summary>
        /// 三角型
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> triangleSymbolItems;
        /// <summary>
        /// Trigonometric palette with sixteen items, the largest group. Its public backing field
        /// triangleSymbolItems can be assigned without notification, just like
        /// uLSubscriptSymbolItems.
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> TriangleSymbolItems
        {
            get { return triangleSymbolItems; }
            set
            {
                triangleSymbolItems = value;
                RaisePropertyChanged("TriangleSymbolItems");
            }
        }


        /// <summary>
        /// 括弧型
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> bracketsSymbolItems;
        /// <summary>
        /// Bracket palette with two items, built after the trigonometric group in InitSymbolItems.
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> BracketsSymbolItems
        {
            get { return bracketsSymbolItems; }
            set
            {
                bracketsSymbolItems = value;
                RaisePropertyChanged("BracketsSymbolItems");
            }
        }

        /// <summary>
        /// 对数型
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> logarithmSymbolItems;
        /// <summary>
        /// Logarithm palette with six items. Its public field logarithmSymbolItems bypasses the
        /// notification below when it is written directly.
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> LogarithmSymbolItems
        {
            get { return logarithmSymbolItems; }
            set
            {
                logarithmSymbolItems = value;
                RaisePropertyChanged("LogarithmSymbolItems");
            }
        }

        /// <summary>
        /// 其他型
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> otherFractionSymbolItems;
        /// <summary>
        /// Holds the last two templates built by InitSymbolItems, both of which spell lim in a
        /// SupsubModel slot.
        /// </summary>
        public ObservableCollection<SymbolItemViewModel<string, DrawingImage>> OtherFractionSymbolItems
        {
            get { return otherFractionSymbolItems; }
            set
            {
                otherFractionSymbolItems = value;
                RaisePropertyChanged("OtherFractionSymbolItems");
            }
        }
        #endregion

        #region 命令属性
        /// <summary>
        /// 插入到App中
        /// </summary>
        public DelegateCommand InsertToAppCommand { get; set; }

        /// <summary>
        /// 从历史记录中导入公式
        /// </summary>
        public DelegateCommand<object> InputFormulaFromHistoryCommand { get; set; }

        /// <summary>
        /// 删除选中历史记录项
        /// </summary>
        public DelegateCommand<object> DeleteHistoryItemCommand { get; set; }
        #endregion

        #region 公开方法

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formulaEditorWindow"></param>
        public MathFormulaWinBizlogic(MathFormulaWin formulaEditorWindow)
        {
            // Owner must be set first. Every later step, including the event subscriptions and the
            // resource lookups in InitSymbolItems, dereferences it, so a null window throws
            // NullReferenceException at the first such access.
            this.Owner = formulaEditorWindow;

            // The manager is created before CheckShowHistory runs below, because that check reads
            // its LstHistoryItems count. BlShowHistory at startup therefore reflects whatever
            // items the new manager already holds.
            historyManager = new HistoryRecordManager();

            // The commands are built without a CanExecute delegate, so Prism's CanExecute returns
            // true for each one whatever the editor holds.
            InsertToAppCommand = new DelegateCommand(this.InsertToAppExecuted);
            InputFormulaFromHistoryCommand = new DelegateCommand<object>(this.InputFormulaFromHistoryExecuted);
            // After the commands, the constructor subscribes Document_DocumentChanged to the
            // editor data's UpdateCusor event and BCursor_PositionChanged to the cursor's
            // PositionChanged event. It then sets BlShowHistory from the history count, turns the
            // status tips on and fills the palettes. The palettes are filled last, so bound views
            // first see them change from null to filled collections through their setters.
            DeleteHistoryItemCommand = new DelegateCommand<object>(this.DeleteHistoryItemExecuted);

            //订阅字符串变更
            this.Owner.EditorContainer.Data.UpdateCusor += this.Document_DocumentChanged;

            //订阅光标位置改变
            this.Owner.EditorContainer.FormulaCursor.PositionChanged += this.BCursor_PositionChanged;

            //显示历史记录界面或者匹配历史记录界面
            this.CheckShowHistory();

            //显示编辑状态提示信息
            this.BlEditStatusTips = true;

            //配置常用符号项
            this.InitSymbolItems();
        }

        /// <summary>
        /// 配置常用符号项
        /// </summary>
        private void InitSymbolItems()
        {
            #region 分式型
            // Each palette item pairs three things: the XML of a formula template, a preview image
            // looked up by key in the window's resources, and a Point. The XML uses the same
            // MainModel/InsertModel nesting as baseStr. The Point's X is 440 in every group except
            // the super/subscript group, which uses 480, and its Y varies per item between 20 and
            // 48. TryFindResource returns null for a missing key, and the as-cast gives null for a
            // resource of another type, so a bad key leaves that item without a preview instead of
            // throwing.
            FractionSymbolItems = new ObservableCollection<SymbolItemViewModel<string, DrawingImage>>();
            // Template a/b = (a×m)/(b×m). Each FracModel takes two InsertModel children, numerator
            // first and denominator second. The multiplication sign here is a CharModel holding ×,
            // while the equals sign is a plain StringModel.
            FractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></FracModel><StringModel>=</StringModel><FracModel><InsertModel><StringModel>a</StringModel><CharModel>×</CharModel><StringModel>m</StringModel></InsertModel><InsertModel><StringModel>b</StringModel><CharModel>×</CharModel><StringModel>m</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_fenshi1") as DrawingImage, new Point(440, 30)));
            // Same layout as the previous item, except the × CharModel is replaced by an SvgModel
            // whose text is drawingImage_icon_ptysfh4. SvgModel elements throughout carry names in
            // the same drawingImage_ form as the preview resource keys.
            FractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></FracModel><StringModel>=</StringModel><FracModel><InsertModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_ptysfh4</SvgModel><StringModel>m</StringModel></InsertModel><InsertModel><StringModel>b</StringModel><SvgModel>drawingImage_icon_ptysfh4</SvgModel><StringModel>m</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_fenshi2") as DrawingImage, new Point(440, 30)));
            // Three fractions, a/b, c/d and a fraction with ac over bd, joined by the SvgModel
            // symbols drawingImage_icon_ptysfh4 and drawingImage_icon_bdfh4. Adjacent StringModel
            // elements such as a then c inside one InsertModel sit side by side in the same slot.
            FractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_ptysfh4</SvgModel><FracModel><InsertModel><StringModel>c</StringModel></InsertModel><InsertModel><StringModel>d</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>a</StringModel><StringModel>c</StringModel></InsertModel><InsertModel><StringModel>b</StringModel><StringModel>d</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_fenshi3") as DrawingImage, new Point(440, 30)));
            // Chains five fractions with four SvgModel joiners and ends with a parenthesised
            // condition built from StringModel c, the SvgModel drawingImage_icon_bdfh3 and
            // StringModel 0. Conditions are ordinary sibling elements here, not a dedicated model.
            FractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_ptysfh4</SvgModel><FracModel><InsertModel><StringModel>c</StringModel></InsertModel><InsertModel><StringModel>d</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_ptysfh6</SvgModel><FracModel><InsertModel><StringModel>d</StringModel></InsertModel><InsertModel><StringModel>c</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>a</StringModel><StringModel>d</StringModel></InsertModel><InsertModel><StringModel>b</StringModel><StringModel>c</StringModel></InsertModel></FracModel><StringModel>(</StringModel><StringModel>c</StringModel><SvgModel>drawingImage_icon_bdfh3</SvgModel><StringModel>0</StringModel><StringModel>)</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_fenshi4") as DrawingImage, new Point(440, 30)));
            // A SupModel takes a base InsertModel first and an exponent InsertModel second; here
            // the base is a fraction framed by the SvgModel pair drawingImage_icon_kuohao1_left
            // and drawingImage_icon_kuohao1_right. The two SupModels on the right have an empty
            // base InsertModel and sit right after StringModel a or b. The preview Y is 38.
            FractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><SvgModel>drawingImage_icon_kuohao1_left</SvgModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_kuohao1_right</SvgModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>a</StringModel><SupModel><InsertModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel></InsertModel><InsertModel><StringModel>b</StringModel><SupModel><InsertModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_fenshi5") as DrawingImage, new Point(440, 38)));
            // Two fractions over a common denominator c. The SvgModel drawingImage_icon_jia_jian
            // joins them and also appears inside the combined numerator, between a and b.
            FractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>c</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_jia_jian</SvgModel><FracModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>c</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_jia_jian</SvgModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>c</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_fenshi6") as DrawingImage, new Point(440, 30)));
            // Fractions a/c and d/b joined by drawingImage_icon_ptysfh1. They equal one fraction
            // whose numerator is a, b, drawingImage_icon_jia_jian, c, d and whose denominator is
            // b, c.
            FractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>c</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><FracModel><InsertModel><StringModel>d</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>a</StringModel><StringModel>b</StringModel><SvgModel>drawingImage_icon_jia_jian</SvgModel><StringModel>c</StringModel><StringModel>d</StringModel></InsertModel><InsertModel><StringModel>b</StringModel><StringModel>c</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_fenshi7") as DrawingImage, new Point(440, 30)));
            // The left side is a BottomInsertModel: an InsertModel holding x followed directly by
            // a one-character StringModel, unlike the two-InsertModel layout of SupModel and
            // SubModel. The right side is a fraction over n whose numerator adds SubModel terms x
            // with subscripts 1, 2 and n. The ellipsis is six separate StringModel dots.
            FractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><BottomInsertModel><InsertModel><StringModel>x</StringModel></InsertModel><StringModel>̅</StringModel></BottomInsertModel><StringModel>=</StringModel><FracModel><InsertModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>1</StringModel></InsertModel></SubModel><StringModel>+</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SubModel><StringModel>+</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>+</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SubModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_fenshi8") as DrawingImage, new Point(440, 32)));
            // Same shape as the previous template, except each x term is followed by an f term
            // with the same subscript. The last pair uses subscript k instead of n, while the
            // denominator stays n.
            FractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><BottomInsertModel><InsertModel><StringModel>x</StringModel></InsertModel><StringModel>̅</StringModel></BottomInsertModel><StringModel>=</StringModel><FracModel><InsertModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>1</StringModel></InsertModel></SubModel><SubModel><InsertModel><StringModel>f</StringModel></InsertModel><InsertModel><StringModel>1</StringModel></InsertModel></SubModel><StringModel>+</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SubModel><SubModel><InsertModel><StringModel>f</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SubModel><StringModel>+</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>+</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>k</StringModel></InsertModel></SubModel><SubModel><InsertModel><StringModel>f</StringModel></InsertModel><InsertModel><StringModel>k</StringModel></InsertModel></SubModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_fenshi9") as DrawingImage, new Point(440, 32)));
            #endregion

            #region 上下角标型
            // In every item below, the Point's X is 480, where the other palettes use 440.
            ULSubscriptSymbolItems = new ObservableCollection<SymbolItemViewModel<string, DrawingImage>>();
            // a to the power -n equals 1 over a to the power n. The minus sign and n sit as two
            // StringModel siblings inside the exponent InsertModel.
            ULSubscriptSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>-</StringModel><StringModel>n</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_shangxiabiao_1") as DrawingImage, new Point(480, 35)));
            // Two powers of a joined by the SvgModel drawingImage_icon_ptysfh5, set equal to a
            // power whose exponent m+n is three StringModel siblings in one InsertModel.
            ULSubscriptSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>m</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh5</SvgModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel><StringModel>=</StringModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>m</StringModel><StringModel>+</StringModel><StringModel>n</StringModel></InsertModel></SupModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_shangxiabiao_2") as DrawingImage, new Point(480, 25)));
            // Two bracketed products written with plain StringModel parentheses and the SvgModel
            // operators drawingImage_icon_ptysfh1 and drawingImage_icon_ptysfh2. They are set
            // equal to a squared and b squared joined by drawingImage_icon_ptysfh2.
            ULSubscriptSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>(</StringModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>b</StringModel><StringModel>)</StringModel><StringModel>(</StringModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>b</StringModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_shangxiabiao_3") as DrawingImage, new Point(480, 30)));
            // A bracketed pair squared, using drawingImage_icon_jia_jian both inside the bracket
            // and on the right. The right side ends with b squared after
            // drawingImage_icon_ptysfh1.
            ULSubscriptSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><StringModel>(</StringModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_jia_jian</SvgModel><StringModel>b</StringModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><StringModel>=</StringModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_jia_jian</SvgModel><StringModel>2</StringModel><StringModel>a</StringModel><StringModel>b</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_shangxiabiao_4") as DrawingImage, new Point(480, 35)));
            // A SupsubModel takes three InsertModel children, here holding A, n and m. The right
            // side is a product of bracketed terms spelled out element by element, with three
            // StringModel dots between them.
            ULSubscriptSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupsubModel><InsertModel><StringModel>A</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>m</StringModel></InsertModel></SupsubModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>n</StringModel><StringModel>(</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>1</StringModel><StringModel>)</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>(</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>m</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>1</StringModel><StringModel>)</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_shangxiabiao_5") as DrawingImage, new Point(480, 35)));
            // Nests SupsubModels inside both parts of a FracModel and chains four expressions with
            // drawingImage_icon_bdfh4. Its preview Y of 42 is the largest in this group.
            ULSubscriptSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupsubModel><InsertModel><StringModel>C</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>m</StringModel></InsertModel></SupsubModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><SupsubModel><InsertModel><StringModel>A</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>m</StringModel></InsertModel></SupsubModel></InsertModel><InsertModel><SupsubModel><InsertModel><StringModel>A</StringModel></InsertModel><InsertModel><StringModel>m</StringModel></InsertModel><InsertModel><StringModel>m</StringModel></InsertModel></SupsubModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>n</StringModel><StringModel>(</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>1</StringModel><StringModel>)</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>(</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>m</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>1</StringModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh3</SvgModel><StringModel>2</StringModel><SvgModel>drawingImage_icon_ptysfh3</SvgModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><SvgModel>drawingImage_icon_ptysfh3</SvgModel><StringModel>m</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>n</StringModel><StringModel>!</StringModel></InsertModel><InsertModel><StringModel>m</StringModel><StringModel>!</StringModel><StringModel>(</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>m</StringModel><StringModel>)</StringModel><StringModel>!</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_shangxiabiao_6") as DrawingImage, new Point(480, 42)));
            // A bracketed pair to the power n, expanded as a run of SupsubModel C terms. Their
            // second and third slots are n and 0, n and 1, n and 2, n and r, and finally n and n.
            // Each C term is followed by SupModel powers of a and/or b.
            ULSubscriptSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><StringModel>(</StringModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>b</StringModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SupsubModel><InsertModel><StringModel>C</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>0</StringModel></InsertModel></SupsubModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel><StringModel>+</StringModel><SupsubModel><InsertModel><StringModel>C</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>1</StringModel></InsertModel></SupsubModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>n</StringModel><StringModel>-</StringModel><StringModel>1</StringModel></InsertModel></SupModel><StringModel>b</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupsubModel><InsertModel><StringModel>C</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupsubModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>n</StringModel><StringModel>-</StringModel><StringModel>2</StringModel></InsertModel></SupModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupsubModel><InsertModel><StringModel>C</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>r</StringModel></InsertModel></SupsubModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>n</StringModel><StringModel>-</StringModel><StringModel>r</StringModel></InsertModel></SupModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>r</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>.</StringModel><StringModel>.</StringModel><StringModel>.</StringModel><SupsubModel><InsertModel><StringModel>C</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupsubModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_shangxiabiao_7") as DrawingImage, new Point(480, 35)));
            #endregion

            #region 根式型
            // A SqrtModel takes a single InsertModel; SqrtXModel, used later in the logarithm
            // group, takes two.
            RadicalFormulaSymbolItems = new ObservableCollection<SymbolItemViewModel<string, DrawingImage>>();
            // A root of ab equals a root of a, drawingImage_icon_ptysfh6, then a root of b,
            // followed by a condition in parentheses. The comma in the condition is a CharModel
            // holding a full-width comma, while the other characters are StringModel.
            RadicalFormulaSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SqrtModel><InsertModel><StringModel>a</StringModel><StringModel>b</StringModel></InsertModel></SqrtModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SqrtModel><InsertModel><StringModel>a</StringModel></InsertModel></SqrtModel><SvgModel>drawingImage_icon_ptysfh6</SvgModel><SqrtModel><InsertModel><StringModel>b</StringModel></InsertModel></SqrtModel><StringModel>(</StringModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_bdfh1</SvgModel><StringModel>0</StringModel><CharModel>，</CharModel><StringModel>b</StringModel><SvgModel>drawingImage_icon_bdfh1</SvgModel><StringModel>0</StringModel><StringModel>)</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_genshi_1") as DrawingImage, new Point(440, 20)));
            // A root of a fraction equals a fraction of roots, with the same bracketed condition
            // as the previous item and a taller preview (Y 45).
            RadicalFormulaSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SqrtModel><InsertModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></FracModel></InsertModel></SqrtModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><SqrtModel><InsertModel><StringModel>a</StringModel></InsertModel></SqrtModel></InsertModel><InsertModel><SqrtModel><InsertModel><StringModel>b</StringModel></InsertModel></SqrtModel></InsertModel></FracModel><StringModel>(</StringModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_bdfh1</SvgModel><StringModel>0</StringModel><CharModel>，</CharModel><StringModel>b</StringModel><SvgModel>drawingImage_icon_bdfh1</SvgModel><StringModel>0</StringModel><StringModel>)</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_genshi_2") as DrawingImage, new Point(440, 45)));
            // A root of a squared, |a| and a three-slot SupsubModel are joined by
            // drawingImage_icon_bdfh4. The SupsubModel's first slot is the SvgModel left bracket
            // and its other two slots hold the two cases. The less-than sign is written as &lt;
            // because the template is XML text.
            RadicalFormulaSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SqrtModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel></InsertModel></SqrtModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>|</StringModel><StringModel>a</StringModel><StringModel>|</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SupsubModel><InsertModel><SvgModel>drawingImage_icon_kuohao1_left</SvgModel></InsertModel><InsertModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>a</StringModel><StringModel>(</StringModel><StringModel>a</StringModel><StringModel>&lt;</StringModel><StringModel>0</StringModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>a</StringModel><StringModel>(</StringModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_bdfh1</SvgModel><StringModel>0</StringModel><StringModel>e</StringModel><StringModel>m</StringModel><StringModel>)</StringModel></InsertModel></SupsubModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_genshi_3") as DrawingImage, new Point(440, 45)));
            // x equals a fraction over 2a. The numerator is drawingImage_icon_ptysfh2, b,
            // drawingImage_icon_ptysfh1 and a SqrtModel over b squared, a StringModel minus, 4, a
            // and c. A condition on b squared and 4ac follows the fraction.
            RadicalFormulaSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>x</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>b</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SqrtModel><InsertModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><StringModel>-</StringModel><StringModel>4</StringModel><StringModel>a</StringModel><StringModel>c</StringModel></InsertModel></SqrtModel></InsertModel><InsertModel><StringModel>2</StringModel><StringModel>a</StringModel></InsertModel></FracModel><StringModel>(</StringModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>4</StringModel><StringModel>a</StringModel><StringModel>c</StringModel><SvgModel>drawingImage_icon_bdfh1</SvgModel><StringModel>0</StringModel><StringModel>)</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_genshi_4") as DrawingImage, new Point(440, 45)));
            // s equals the root of 1/n times a bracketed sum of squared terms (x with subscript 1,
            // 2 or n, then drawingImage_icon_ptysfh2, then the BottomInsertModel x used in the
            // mean templates). Three drawingImage_icon_ptysfh5 SvgModels stand between the second
            // and the last term.
            RadicalFormulaSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SqrtModel><InsertModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></FracModel><StringModel>[</StringModel><SupModel><InsertModel><StringModel>(</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>1</StringModel></InsertModel></SubModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><BottomInsertModel><InsertModel><StringModel>x</StringModel></InsertModel><StringModel>̅</StringModel></BottomInsertModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>(</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SubModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><BottomInsertModel><InsertModel><StringModel>x</StringModel></InsertModel><StringModel>̅</StringModel></BottomInsertModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SvgModel>drawingImage_icon_ptysfh5</SvgModel><SvgModel>drawingImage_icon_ptysfh5</SvgModel><SvgModel>drawingImage_icon_ptysfh5</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>(</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SubModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><BottomInsertModel><InsertModel><StringModel>x</StringModel></InsertModel><StringModel>̅</StringModel></BottomInsertModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><StringModel>]</StringModel></InsertModel></SqrtModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_genshi_5") as DrawingImage, new Point(440, 45)));
            #endregion

            #region 三角型
            // Function names such as sin, cos, tan and cot are spelled one StringModel per letter.
            // The angles are the SvgModels drawingImage_icon_xlzm1, xlzm2, xlzm3 and xlzm25.
            TriangleSymbolItems = new ObservableCollection<SymbolItemViewModel<string, DrawingImage>>();
            // sin of xlzm1 drawingImage_icon_ptysfh1 xlzm2, expanded. A single-space CharModel
            // separates the two factors of each product, such as sin xlzm1 and cos xlzm2.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><StringModel>(</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_1") as DrawingImage, new Point(440, 25)));
            // Same as the previous item, with drawingImage_icon_ptysfh2 in place of
            // drawingImage_icon_ptysfh1, both in the argument and between the products.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><StringModel>(</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_2") as DrawingImage, new Point(440, 25)));
            // cos of the pair: the cos-cos product comes first, and the operator joining the
            // products is the opposite one to the operator in the argument.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><StringModel>(</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_3") as DrawingImage, new Point(440, 25)));
            // Mirror of the previous item: drawingImage_icon_ptysfh2 is in the argument and
            // drawingImage_icon_ptysfh1 joins the products.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><StringModel>(</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_4") as DrawingImage, new Point(440, 25)));
            // tan of the pair written as a FracModel. The numerator is tan xlzm1,
            // drawingImage_icon_ptysfh1, tan xlzm2. The denominator is 1,
            // drawingImage_icon_ptysfh2, then the two tan factors separated by a space CharModel.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><StringModel>(</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel></InsertModel><InsertModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_5") as DrawingImage, new Point(440, 35)));
            // Mirror of the previous item, with the two operators swapped in the argument, the
            // numerator and the denominator.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><StringModel>(</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel></InsertModel><InsertModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_6") as DrawingImage, new Point(440, 35)));
            // cot of the pair. The numerator is the cot-cot product, drawingImage_icon_ptysfh2,
            // then 1. The denominator lists cot xlzm2 before cot xlzm1, reversing the angle order.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><StringModel>(</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_7") as DrawingImage, new Point(440, 35)));
            // Mirror of the previous item, with the two operators swapped.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><StringModel>(</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>t</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_8") as DrawingImage, new Point(440, 35)));
            // The double-angle 2 is a plain StringModel before the angle. Three
            // drawingImage_icon_bdfh4 SvgModels link four expressions, the last a fraction whose
            // denominator holds a SupModel with base tan and exponent 2.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><StringModel>2</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>2</StringModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><CharModel> </CharModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>2</StringModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel></InsertModel><InsertModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_xlzm1</SvgModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_9") as DrawingImage, new Point(440, 40)));
            // Here the SupModel base is the whole word cos with exponent 2, and the angle SvgModel
            // follows the SupModel instead of sitting inside it. Four drawingImage_icon_bdfh4
            // links give five expressions.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><StringModel>2</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SupModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><SupModel><InsertModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>2</StringModel><SupModel><InsertModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>2</StringModel><SupModel><InsertModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><SupModel><InsertModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_xlzm1</SvgModel></InsertModel><InsertModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_xlzm1</SvgModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_10") as DrawingImage, new Point(440, 40)));
            // tan of the double angle as one fraction. The numerator matches the last fraction of
            // the sine item above, but drawingImage_icon_ptysfh2 replaces
            // drawingImage_icon_ptysfh1 in the denominator.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><StringModel>2</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>2</StringModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel></InsertModel><InsertModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><SupModel><InsertModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_xlzm1</SvgModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_11") as DrawingImage, new Point(440, 35)));
            // Holds two statements separated by a StringModel comma. The first ends in a SqrtModel
            // over a squared and b squared, followed by sin of xlzm1 and xlzm25. The second sets
            // tan xlzm25 equal to b/a.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><StringModel>a</StringModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><StringModel>b</StringModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SqrtModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel></InsertModel></SqrtModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><StringModel>(</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SvgModel>drawingImage_icon_xlzm25</SvgModel><StringModel>)</StringModel><StringModel>,</StringModel><StringModel>t</StringModel><StringModel>a</StringModel><StringModel>n</StringModel><SvgModel>drawingImage_icon_xlzm25</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_12") as DrawingImage, new Point(440, 35)));
            // Three fractions (a over sin A, b over sin B, c over sin C) and a trailing 2R, linked
            // by drawingImage_icon_bdfh4. The angle names here are plain StringModel letters, not
            // SvgModels.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><StringModel>A</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><StringModel>B</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>c</StringModel></InsertModel><InsertModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><StringModel>C</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>2</StringModel><StringModel>R</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_13") as DrawingImage, new Point(440, 33)));
            // a squared equals b squared, drawingImage_icon_ptysfh1, c squared,
            // drawingImage_icon_ptysfh2, then 2bc cos xlzm1. The next two items rotate the letters
            // to b, c, a with xlzm2 and to c, a, b with xlzm3.
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>c</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>2</StringModel><StringModel>b</StringModel><StringModel>c</StringModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm1</SvgModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_14") as DrawingImage, new Point(440, 28)));
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SupModel><InsertModel><StringModel>c</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>2</StringModel><StringModel>c</StringModel><StringModel>a</StringModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm2</SvgModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_15") as DrawingImage, new Point(440, 20)));
            TriangleSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><StringModel>c</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>b</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>2</StringModel><StringModel>a</StringModel><StringModel>b</StringModel><StringModel>c</StringModel><StringModel>o</StringModel><StringModel>s</StringModel><SvgModel>drawingImage_icon_xlzm3</SvgModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_sanjiao_16") as DrawingImage, new Point(440, 20)));
            #endregion

            #region 括弧型
            // The first item repeats the piecewise template of the radical group with two changes:
            // the SupsubModel opens with a plain StringModel brace, and the second case ends right
            // at its closing parenthesis.
            BracketsSymbolItems = new ObservableCollection<SymbolItemViewModel<string, DrawingImage>>();
            BracketsSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SqrtModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel></InsertModel></SqrtModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>|</StringModel><StringModel>a</StringModel><StringModel>|</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SupsubModel><InsertModel><StringModel>{</StringModel></InsertModel><InsertModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><StringModel>a</StringModel><StringModel>(</StringModel><StringModel>a</StringModel><StringModel>&lt;</StringModel><StringModel>0</StringModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>a</StringModel><StringModel>(</StringModel><StringModel>a</StringModel><SvgModel>drawingImage_icon_bdfh1</SvgModel><StringModel>0</StringModel><StringModel>)</StringModel></InsertModel></SupsubModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_kuohao_1") as DrawingImage, new Point(440, 45)));
            // The same bracketed sum of squared terms as the root template in the radical group,
            // but set equal to s squared directly, without a SqrtModel wrapper.
            BracketsSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><StringModel>s</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></FracModel><StringModel>[</StringModel><SupModel><InsertModel><StringModel>(</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>1</StringModel></InsertModel></SubModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><BottomInsertModel><InsertModel><StringModel>x</StringModel></InsertModel><StringModel>̅</StringModel></BottomInsertModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>(</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SubModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><BottomInsertModel><InsertModel><StringModel>x</StringModel></InsertModel><StringModel>̅</StringModel></BottomInsertModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SvgModel>drawingImage_icon_ptysfh5</SvgModel><SvgModel>drawingImage_icon_ptysfh5</SvgModel><SvgModel>drawingImage_icon_ptysfh5</SvgModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SupModel><InsertModel><StringModel>(</StringModel><SubModel><InsertModel><StringModel>x</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SubModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><BottomInsertModel><InsertModel><StringModel>x</StringModel></InsertModel><StringModel>̅</StringModel></BottomInsertModel><StringModel>)</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel><StringModel>]</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_kuohao_2") as DrawingImage, new Point(440, 35)));
            #endregion

            #region 对数型
            // log is three StringModel letters in the first InsertModel of a SubModel, and the
            // base goes in its second InsertModel.
            LogarithmSymbolItems = new ObservableCollection<SymbolItemViewModel<string, DrawingImage>>();
            // Three levels deep: an outer SupModel on a, whose exponent is a SubModel log, whose
            // subscript slot holds another SupModel of a and b.
            LogarithmSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></SupModel></InsertModel></SubModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>b</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_duishu_1") as DrawingImage, new Point(440, 30)));
            // log with base a of MN equals log M and log N, both with base a, joined by
            // drawingImage_icon_ptysfh1. M and N sit as StringModels between plain parentheses.
            LogarithmSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><StringModel>(</StringModel><StringModel>M</StringModel><StringModel>N</StringModel><StringModel>)</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><StringModel>M</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><StringModel>N</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_duishu_2") as DrawingImage, new Point(440, 30)));
            // Frames a FracModel M over N with the SvgModel bracket pair instead of the
            // StringModel parentheses used in the previous item. The right side uses
            // drawingImage_icon_ptysfh2.
            LogarithmSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><SvgModel>drawingImage_icon_kuohao1_left</SvgModel><FracModel><InsertModel><StringModel>M</StringModel></InsertModel><InsertModel><StringModel>N</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_kuohao1_right</SvgModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><StringModel>M</StringModel><SvgModel>drawingImage_icon_ptysfh2</SvgModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><StringModel>N</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_duishu_3") as DrawingImage, new Point(440, 40)));
            // The exponent n of M is written again in front of the right-hand log as a plain
            // StringModel.
            LogarithmSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><SupModel><InsertModel><StringModel>M</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>n</StringModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><StringModel>M</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_duishu_4") as DrawingImage, new Point(440, 30)));
            // The only template that uses SqrtXModel, with its two InsertModel children holding M
            // and n. The right side has the fraction 1 over n in front of the log.
            LogarithmSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><SqrtXModel><InsertModel><StringModel>M</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SqrtXModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></FracModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><StringModel>M</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_duishu_5") as DrawingImage, new Point(440, 40)));
            // log with base a of b equals a fraction of log with base c of b over log with base c
            // of a. The preview Y is 45.
            LogarithmSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><StringModel>b</StringModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>c</StringModel></InsertModel></SubModel><StringModel>b</StringModel></InsertModel><InsertModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>c</StringModel></InsertModel></SubModel><StringModel>a</StringModel></InsertModel></FracModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_duishu_6") as DrawingImage, new Point(440, 45)));
            #endregion

            #region 其他型
            // Both items build a SupsubModel whose first slot is a single-space CharModel, whose
            // second slot holds x, the arrow SvgModel drawingImage_icon_ysjt2 and a target, and
            // whose third slot spells lim.
            OtherFractionSymbolItems = new ObservableCollection<SymbolItemViewModel<string, DrawingImage>>();
            OtherFractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupsubModel><InsertModel><CharModel> </CharModel></InsertModel><InsertModel><StringModel>x</StringModel><SvgModel>drawingImage_icon_ysjt2</SvgModel><StringModel>0</StringModel></InsertModel><InsertModel><StringModel>l</StringModel><StringModel>i</StringModel><StringModel>m</StringModel></InsertModel></SupsubModel><SupModel><InsertModel><SvgModel>drawingImage_icon_kuohao1_left</SvgModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>x</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_kuohao1_right</SvgModel></InsertModel><InsertModel><StringModel>x</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>e</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_qita_1") as DrawingImage, new Point(440, 40)));
            // Differs from the previous item only in its target, the SvgModel
            // drawingImage_icon_qtfh8 instead of StringModel 0, and in a taller preview (Y 48).
            OtherFractionSymbolItems.Add(new SymbolItemViewModel<string, DrawingImage>("<MainModel><InsertModel><SupsubModel><InsertModel><CharModel> </CharModel></InsertModel><InsertModel><StringModel>x</StringModel><SvgModel>drawingImage_icon_ysjt2</SvgModel><SvgModel>drawingImage_icon_qtfh8</SvgModel></InsertModel><InsertModel><StringModel>l</StringModel><StringModel>i</StringModel><StringModel>m</StringModel></InsertModel></SupsubModel><SupModel><InsertModel><SvgModel>drawingImage_icon_kuohao1_left</SvgModel><StringModel>1</StringModel><SvgModel>drawingImage_icon_ptysfh1</SvgModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>x</StringModel></InsertModel></FracModel><SvgModel>drawingImage_icon_kuohao1_right</SvgModel></InsertModel><InsertModel><StringModel>x</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><StringModel>e</StringModel></InsertModel></MainModel>", this.Owner.TryFindResource("drawingImage_qita_2") as DrawingImage, new Point(440, 48)));



            #endregion


        }

        /// <summary>
        /// 编辑区域变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Document_DocumentChanged(object sender, SymbolPosition e)
        {
            // The sender is cast to FormulaData to read the current XML text. A sender of another
            // type makes the as-cast null, and the property access then throws. The SymbolPosition
            // argument is not used.
            var str = (sender as FormulaData).FormulaText;

            // Emptiness is an exact ordinal string comparison with baseStr, so text that differs
            // only in whitespace or attribute layout counts as non-empty. baseStr is a public
            // static field: changing it changes this test, but not the fixed 24 and 26 offsets
            // used below.
            if (str == baseStr)
            {
                // Empty content turns matching off, status tips on and inserting off together, the
                // reverse of the non-empty branch.
                BlShowMatchHistory = false;
                BlEditStatusTips = true;
                BlInsertEnable = false;

                // With no content the context's IsEmptyFrameVisible is false; the first non-empty
                // edit sets it back to true.
                Owner.EditorContainer.FormulaView.Context.IsEmptyFrameVisible = false;

                // Returning here skips the history match, so this handler never queries the
                // manager for empty content.
                return;
            }
            else
            {
                Owner.EditorContainer.FormulaView.Context.IsEmptyFrameVisible = true;

                // Non-empty content sets every flag to the reverse of the empty branch before the
                // match runs.
                BlInsertEnable = true;

                BlShowMatchHistory = true;
                BlEditStatusTips = false;

                // Strips the 24-character prefix <MainModel><InsertModel> and the 26-character
                // suffix </InsertModel></MainModel> that baseStr also carries. For text
                // <MainModel><InsertModel><StringModel>a</StringModel></InsertModel></MainModel>
                // (78 characters), this is Substring(24, 78 - 50 = 28), giving
                // <StringModel>a</StringModel>. The offsets assume the text starts and ends with
                // exactly that wrapper; text under 50 characters makes Substring throw
                // ArgumentOutOfRangeException.
                string matchStr = str.Substring(24, str.Length - 24 - 26);

                // Passes only the inner XML, without the wrapper shared by every formula, to the
                // history manager's matcher.
                historyManager.MatchHistory(matchStr);
            }
        }

        /// <summary>
        /// 光标位置改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BCursor_PositionChanged(object sender, EventArgs e)
        {
            // The viewport width is the visible width of the scroll viewer. The rendered formula
            // layer's width is compared with it below.
            double totalWidth = this.Owner.FormulaScrollViewer.ViewportWidth;

            // A formula layer narrower than the viewport needs no scrolling, so the handler stops;
            // at exactly equal width it carries on.
            if (this.Owner.EditorContainer.FormulaView._layer.Size.Width < totalWidth)
            {
                return;
            }

            // The editor is drawn inside MainViewBox under a ScaleTransform, so the cursor's X is
            // multiplied by ScaleX to get scroll-viewer units. The RenderTransform must be a
            // ScaleTransform; otherwise the as-cast gives null and reading ScaleX throws.
            var trans = this.Owner.MainViewBox.RenderTransform as ScaleTransform;
            var scaleX = trans.ScaleX;

            // Example: a cursor LocationX of 250 at ScaleX 2 gives locationX 500 in scroll-viewer
            // units.
            var locationX = this.Owner.EditorContainer.FormulaCursor.LocationX * scaleX;
            var offsetX = this.Owner.FormulaScrollViewer.HorizontalOffset;

            // The visible band is the current offset moved inward by MainViewBox's margins. With
            // offset 100, viewport 400 and margins of 10 on each side, the band runs from 110 to
            // 100 + 400 - 10 - 10 = 480.
            var validMinOffset = offsetX + this.Owner.MainViewBox.Margin.Left;
            var validMaxOffset = offsetX + totalWidth - this.Owner.MainViewBox.Margin.Left - this.Owner.MainViewBox.Margin.Right;

            // A cursor at or left of the band scrolls left by the overshoot. With the band above,
            // locationX 90 scrolls to 100 - |90 - 110| = 80, putting the new left edge exactly at
            // 90.
            if (locationX <= validMinOffset)
            {
                this.Owner.FormulaScrollViewer.ScrollToHorizontalOffset(offsetX - Math.Abs(locationX - validMinOffset));
            }
            else if (locationX >= validMaxOffset)
            {
                // A cursor at or right of the band scrolls right by the overshoot. locationX 500
                // moves the offset from 100 to 100 + |500 - 480| = 120, so the new right edge is
                // 500 and the cursor sits exactly on it.
                this.Owner.FormulaScrollViewer.ScrollToHorizontalOffset(offsetX + Math.Abs(locationX - validMaxOffset));
            }
        }
        #endregion

        #region 事件逻辑

        /// <summary>
        /// 从历史记录中导入公式到编辑框
        /// </summary>
        public void InputFormulaFromHistoryExecuted(object obj)
        {
            // The command parameter must be a FormulaElement, the same type InsertToAppExecuted
            // stores in the history manager. Any other parameter leaves formulaElement null, and
            // the next line throws.
            var formulaElement = obj as FormulaElement;

            // The saved XML and brush are loaded into the editor first; the colour buttons are
            // only updated afterwards.
            ImportFormula(formulaElement.Content, formulaElement.FormulaColor);

            //更新公式的颜色选项
            if (Color.Equals((formulaElement.FormulaColor as SolidColorBrush).Color, (Owner.colorButton1.Foreground as SolidColorBrush).Color))
            {
                // Each of the three checks compares only the Color of solid brushes, so
                // FormulaColor and every button's Foreground must be SolidColorBrush. The checks
                // are independent: if two buttons share the colour, both have IsChecked set in
                // turn, and if none matches, no button is changed.
                Owner.colorButton1.IsChecked = true;
            }
            if (Color.Equals((formulaElement.FormulaColor as SolidColorBrush).Color, (Owner.colorButton2.Foreground as SolidColorBrush).Color))
            {
                Owner.colorButton2.IsChecked = true;
            }
            if (Color.Equals((formulaElement.FormulaColor as SolidColorBrush).Color, (Owner.colorButton3.Foreground as SolidColorBrush).Color))
            {
                Owner.colorButton3.IsChecked = true;
            }
        }

        /// <summary>
        /// Public entry point that loads formula XML with its brush into the editor; the history
        /// command uses it after casting its parameter.
        /// </summary>
        public void ImportFormula(string formulatext, Brush formulaColor)
        {
            // Hands the XML and brush to the editor container, then moves keyboard focus to it so
            // typing can continue there.
            Owner.EditorContainer.SetContent(formulatext, formulaColor);
            Owner.EditorContainer.Focus();
        }

        /// <summary>
        /// 将编辑框中的公式值插入App页面
        /// </summary>
        public void InsertToAppExecuted()
        {
            //禁用编辑
            Owner.EditorContainer.FormulaView.Context.IsEditable = false;
            // Editing is switched off and the cursor hidden before the render below, so the caret
            // is not part of the captured bitmap.
            Owner.EditorContainer.FormulaCursor.Hide();

            // UpdateLayout runs WPF layout synchronously, so the hidden cursor and any pending
            // size change are applied before the visual is rendered.
            Owner.UpdateLayout();

            //公式颜色
            var color = Owner.EditorContainer.FormulaView.Context.Foreground;

            //公式文本
            var text = Owner.EditorContainer.Data.FormulaText;

            // The brush and XML text are read just before this call and later stored unchanged in
            // the history item. FormulaView is rendered at the container's ActualWidth and
            // ActualHeight truncated to int, so a 300.7 by 80.4 container gives a 300 by 80
            // bitmap. The bitmap's Width and Height are what the window receives.
            var bitmap = ImageHelper.Instance.RenderVisaulToBitmap(Owner.EditorContainer.FormulaView, (int)Owner.EditorContainer.ActualWidth, (int)Owner.EditorContainer.ActualHeight);

            //公式图片的宽度和高度
            double bitmapWidth = bitmap.Width, bitmapHeight = bitmap.Height;

            //公式图片保存路径
            var bitmapPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.MyCollection, Guid.NewGuid() + ".png");

            // A fresh GUID names each PNG under GlobalVariables.SWAppPath.MyCollection, so each
            // insert writes its own file. The using block closes the stream before the path is
            // stored in history.
            using (FileStream fs = new FileStream(bitmapPath, FileMode.Create, FileAccess.Write))
            {
                // GenerateImage writes the bitmap as PNG into the open stream, and Flush pushes
                // buffered bytes to the file before the stream is disposed.
                ImageHelper.Instance.GenerateImage(bitmap, ImageHelper.ImageFormat.PNG, fs);
                fs.Flush();
            }

            //保存历史记录
            historyManager.AddItem(new FormulaElement() { FormulaColor = color, BitmapPath = bitmapPath, Content = text });

            //显示历史记录界面或者匹配历史记录界面
            this.CheckShowHistory();

            //关闭匹配
            BlShowMatchHistory = false;

            // By this point the new history item has been added, BlShowHistory has been recomputed
            // from the updated count, and the match panel has been cleared. Only then does the
            // window receive the XML text, the brush and the bitmap's width and height.
            Owner.ImportToApp(text, color, bitmapWidth, bitmapHeight);
        }

        /// <summary>
        /// 根据主键删除选中的历史记录项
        /// </summary>
        public void DeleteHistoryItemExecuted(object obj)
        {
            // The parameter's ToString must be text the Guid(string) constructor accepts, such as
            // 32 hex digits with or without hyphens. Other text throws FormatException, and a null
            // parameter throws NullReferenceException here.
            var uuid = new Guid(obj.ToString());

            // Removal is by ID only. CheckShowHistory is not called on this path, so BlShowHistory
            // keeps its previous value.
            historyManager.DeleteItemByID(uuid);
        }
        #endregion

        #region 非公开方法
        /// <summary>
        /// 是否显示历史记录或者匹配历史记录
        /// </summary>
        private void CheckShowHistory()
        {
            // A count of zero gives false and any positive count gives true. LstHistoryItems must
            // not be null when this runs, including from the constructor.
            if (historyManager.LstHistoryItems.Count > 0)
            {
                BlShowHistory = true;
            }
            else
            {
                BlShowHistory = false;
            }
        }
        #endregion



    }
}
