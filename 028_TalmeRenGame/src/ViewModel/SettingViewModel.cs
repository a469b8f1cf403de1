/*
 * Backs a settings editor for two game types. The matching-pair game keeps its pairs and its
 * distractors in two observable collections. The fill-in-the-blank game uses only the distractor
 * list, plus a converter between blank-marked text and XML. Each list ends in one placeholder row
 * flagged IsEditItem, and writing non-blank text into it makes the row call back into its Owner,
 * which turns it into a real row with fresh GUIDs and appends a new placeholder. Each row's
 * visibility, opacity and delete-button flags depend on counts across both lists, so every add or
 * delete raises change notifications again on the rows of both lists and on the count properties.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.Game.FillBlank;
using TalmeRen.Entity.Game.Pair;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace TalmeRen.Game.ViewModel
{
    /// <summary>
    /// 连连看数据模型
    /// </summary>
    public class SettingViewModel : NotificationObject
    {
        /// <summary>
        /// In the editable fill-in-blank text, paragraphs are separated by a single newline. A
        /// blank appears inline as leparator, its number, then reparator, for example "$#[2]#$" for
        /// the second blank.
        /// </summary>
        private static char[] paragraphSeparator = new char[] { '\n' };
        /// <summary>
        /// This reads the const leparator declared below. Consts are compile-time values, so the
        /// order of declaration does not affect the array's content.
        /// </summary>
        private static string[] runLeftSeparator = new string[] { leparator };
        private static string[] runRightSeparator = new string[] { reparator };
        private const string reparator = "]#$";
        private const string leparator = "$#[";        

        /// <summary>
        /// These are the limits behind the row flags. Placeholders are hidden once real pairs plus
        /// distractors reach 7, or once real distractors reach 5. Pair delete buttons only show
        /// above 3 real pairs, so deleting stops at 3.
        /// </summary>
        private const int maxCount = 7;
        private const int minCount = 3;
        private const int maxDisturbCount = 5;
        /// <summary>
        /// 最大填空项
        /// </summary>
        public int MaxCount { get { return maxCount; } }
        /// <summary>
        /// 最小填空项
        /// </summary>
        public int MinCount { get { return minCount; } }
        /// <summary>
        /// 最大干扰项
        /// </summary>
        public int MaxDisturbCount { get { return maxDisturbCount; } }
        ObservableCollection<PairItemsViewModel> pairItemsViewModels;
        /// <summary>
        /// 配对项目
        /// </summary>
        public ObservableCollection<PairItemsViewModel> PairItemsViewModels
        {
            get { return pairItemsViewModels; }
            set { pairItemsViewModels = value; RaisePropertyChanged("PairItemsViewModels"); }
        }
        ObservableCollection<DisturbItemsViewModel> disturbItemsViewModels;
        /// <summary>
        /// 干扰项目
        /// </summary>
        public ObservableCollection<DisturbItemsViewModel> DisturbItemsViewModels
        {
            get { return disturbItemsViewModels; }
            set { disturbItemsViewModels = value; RaisePropertyChanged("DisturbItemsViewModels"); }
        }

        /// <summary>
        /// 当前编辑的有效个数
        /// </summary>
        public int Count { get { return PairItemsViewModels.Where(s => s != null && !s.IsEditItem).Count() + DisturbCount; } }
        /// <summary>
        /// 当前编辑的有效个数
        /// </summary>
        public int DisturbCount { get { return DisturbItemsViewModels.Where(s => s != null && !s.IsEditItem).Count(); } }
        /// <summary>
        /// 数据是否已经达到可保存的条件
        /// </summary>
        public bool IsFinishData { get {
                // True only when there are at least minCount real (non-placeholder) pairs, each
                // with both Content and Answer non-blank, and every real distractor has Content;
                // for example, three filled pairs and no distractors pass. A null distractor list
                // passes, because the last test rejects only an explicit false, while a null pair
                // list fails the count comparison.
                return (PairItemsViewModels?.Where(s => !s.IsEditItem).Count() >= minCount)
                    && (PairItemsViewModels?.Where(s => !s.IsEditItem).All(s => !string.IsNullOrWhiteSpace(s.Content) && !string.IsNullOrWhiteSpace(s.Answer)) == true)
                    && (DisturbItemsViewModels?.Where(s => !s.IsEditItem).All(s => !string.IsNullOrWhiteSpace(s.Content))!=false);

        } }
        /// <summary>
        /// 删除配对项目命令
        /// </summary>
        public DelegateCommand<PairItemsViewModel> DeleteCommand { get; set; }
        /// <summary>
        /// 删除干扰项命令
        /// </summary>
        public DelegateCommand<DisturbItemsViewModel> DeleteDisturbCommand { get; set; }
        /// <summary>
        /// The collections are created before anything can add rows to them, and each delete
        /// command routes to its private handler below.
        /// </summary>
        public SettingViewModel()
        {
            PairItemsViewModels = new ObservableCollection<PairItemsViewModel>();
            DisturbItemsViewModels = new ObservableCollection<DisturbItemsViewModel>();
            DeleteDisturbCommand = new DelegateCommand<DisturbItemsViewModel>(DeleteDisturbCommandExcuted);
            DeleteCommand = new DelegateCommand<PairItemsViewModel>(DeleteCommandExcuted);
        }
        /// <summary>
        /// 创建默认的章节
        /// </summary>
        public void InitData(SWPairConfig config,SWPairEdit edit, bool isEdit)
        {
            // In edit mode, saved pairs become real rows that keep their stored IDs, followed by
            // one placeholder. In new mode, three blank real rows (the MinCount) with fresh IDs
            // are created, plus a placeholder.
            if (isEdit)
            {
                foreach (var item in edit.LstData)
                {
                    PairItemsViewModels.Add(new PairItemsViewModel() { IsEditItem = false, Owner = this, Answer = item.StrAnswer, Content = item.StrContent, AnswerID = item.AnswerId, ContentID = item.ContentId });
                }
                // This placeholder gets no IDs here; AddEditToEnd assigns them when it is
                // promoted.
                PairItemsViewModels.Add(new PairItemsViewModel() { IsEditItem = true, Owner = this});
                foreach (var item in edit.LstDisturb)
                {
                    DisturbItemsViewModels.Add(new DisturbItemsViewModel() { IsEditItem = false, Owner = this, Content = item.Value, ID = item.Key });
                }
                DisturbItemsViewModels.Add(new DisturbItemsViewModel() { IsEditItem = true, Owner = this });
            }
            else
            {
                PairItemsViewModels.Add(new PairItemsViewModel() { IsEditItem = false, Owner = this , AnswerID = Guid.NewGuid(), ContentID=Guid.NewGuid() });
                PairItemsViewModels.Add(new PairItemsViewModel() { IsEditItem = false, Owner = this, AnswerID = Guid.NewGuid(), ContentID = Guid.NewGuid() });
                PairItemsViewModels.Add(new PairItemsViewModel() { IsEditItem = false, Owner = this, AnswerID = Guid.NewGuid(), ContentID = Guid.NewGuid() });
                PairItemsViewModels.Add(new PairItemsViewModel() { IsEditItem = true, Owner = this, AnswerID = Guid.NewGuid(), ContentID = Guid.NewGuid() });
                // A new matching game starts with no real distractors, only the placeholder.
                DisturbItemsViewModels.Add(new DisturbItemsViewModel() { IsEditItem = true, Owner = this });
            }
            //进行当前有效填空项的属性的更新
            RaisePropertyChanged("Count");
            RaisePropertyChanged("DisturbCount");
        }

        /// <summary>
        /// 创建默认的章节
        /// </summary>
        public void InitData(SWFillBlankConfig config, SWFillBlankEdit edit, bool isEdit)
        {
            // The fill-in-blank setup loads only distractors, keyed by their stored GUIDs, and
            // leaves the pair list empty. In new mode no count notification is raised.
            if (isEdit)
            {
                foreach(var item in edit.DicDisturb.Keys)
                {
                    DisturbItemsViewModels.Add(new DisturbItemsViewModel() { IsEditItem = false, Content = edit.DicDisturb[item], ID = item,Owner=this });
                }
                DisturbItemsViewModels.Add(new DisturbItemsViewModel() { IsEditItem = true, Owner = this });
                RaisePropertyChanged("DisturbCount");
            }
            else
            {
                DisturbItemsViewModels.Add(new DisturbItemsViewModel() { IsEditItem = true, Owner = this });
            }
        }
        /// <summary>
        /// 向一个组写入编辑项
        /// </summary>
        public void AddEditToEnd()
        {
            // Promotes every placeholder (normally the row being typed into) to a real row with
            // new IDs before the next placeholder is appended. Setting IsEditItem already
            // refreshes the pair rows.
            foreach (var item in PairItemsViewModels.Where(s => s != null && s.IsEditItem))
            {
                //更改数据属性
                item.IsEditItem = false;
                item.AnswerID = Guid.NewGuid();
                item.ContentID = Guid.NewGuid();
            }
            PairItemsViewModels.Add(new PairItemsViewModel() { IsEditItem = true, Owner = this });
            // Distractor rows' IsPairShow depends on the combined count, so they are refreshed
            // after the pair list grows.
            foreach (var item in DisturbItemsViewModels ?? new ObservableCollection<DisturbItemsViewModel>())
            {
                item?.AllPropertyChanged();
            }
            RaisePropertyChanged("Count");
        }
        /// <summary>
        /// 当删除项目执行
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteCommandExcuted(PairItemsViewModel obj)
        {
            // Removes first, then refreshes through the removed row: its Owner still points here,
            // so AllPropertyChanged walks the remaining pairs and updates their
            // DeleteButtonCanShow and IsShow for the smaller count.
            PairItemsViewModels.Remove(obj);
            obj.AllPropertyChanged();
            foreach (var item in DisturbItemsViewModels ?? new ObservableCollection<DisturbItemsViewModel>())
            {
                item?.AllPropertyChanged();
            }
            RaisePropertyChanged("Count");
        }
        /// <summary>
        /// 向干扰项写入编辑项
        /// </summary>
        public void AddDisturbEditToEnd()
        {
            // Works like AddEditToEnd for distractors: the placeholder becomes real with a new ID.
            foreach (var item in DisturbItemsViewModels.Where(s => s != null && s.IsEditItem))
            {
                item.IsEditItem = false;
                item.ID = Guid.NewGuid();
            }
            DisturbItemsViewModels.Add(new DisturbItemsViewModel() { IsEditItem = true, Owner = this });
            // Pair rows' IsShow compares the combined total against MaxCount, so they are
            // refreshed too.
            foreach (var item in PairItemsViewModels ?? new ObservableCollection<PairItemsViewModel>())
            {
                item.ThisPropertyChanged();
            }
            RaisePropertyChanged("DisturbCount");
            RaisePropertyChanged("Count");
        }
        /// <summary>
        /// 删除干扰项
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteDisturbCommandExcuted(DisturbItemsViewModel obj)
        {
            // Removes first so that the refreshes below see the reduced counts; the removed row's
            // Owner still reaches the remaining distractors.
            DisturbItemsViewModels.Remove(obj);
            obj.AllPropertyChanged();
            foreach (var item in PairItemsViewModels ?? new ObservableCollection<PairItemsViewModel>())
            {
                item.ThisPropertyChanged();
            }
            RaisePropertyChanged("DisturbCount");
            RaisePropertyChanged("Count");
        }
        /// <summary>
        /// 将填空题XML转换为可以编辑的模式
        /// </summary>
        public Dictionary<Guid, KeyValuePair<string, string>> FillBlankXmlToString(XElement element, out string outValue)
        {
            // Each FillInBlank becomes a numbered marker in the text and an entry mapping its id
            // to (number as string, answer text), so that FillBlankStringToXml can map numbers
            // back to ids.
            Dictionary<Guid, KeyValuePair<string, string>> paramDictionary = new Dictionary<Guid, KeyValuePair<string, string>>();
            StringBuilder stringBuilder = new StringBuilder();
            var paragraphs = element.Elements("Paragraph");
            // Numbering starts at 1 and continues across paragraphs; it does not restart in each
            // paragraph.
            int blankId = 1;
            foreach (var paragraph in paragraphs)
            {
                foreach (var run in paragraph.Elements())
                {
                    // The name is compared through XName's string form, which includes any
                    // namespace in braces, so only namespace-free Run and FillInBlank elements
                    // match. Other children are skipped.
                    if (string.Equals("Run", $"{run.Name}", StringComparison.CurrentCultureIgnoreCase))
                    {
                        stringBuilder.Append(run.Value);
                    }
                    else if (string.Equals("FillInBlank", $"{run.Name}", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The explicit Guid cast throws if the id attribute is missing or is not a
                        // GUID, and a repeated id makes Add throw.
                        Guid id = (Guid)run.Attribute("id");
                        stringBuilder.Append($"{leparator}{blankId}{reparator}");
                        paramDictionary.Add(id, new KeyValuePair<string, string>($"{blankId}", run.Value));
                        ++blankId;
                    }
                }
                // A newline goes between paragraphs only, not after the last one, so splitting on
                // '\n' later yields the same paragraph count. Last() enumerates the paragraphs
                // again on each pass and is compared by reference.
                if (!object.Equals(paragraph, paragraphs.Last()))
                {
                    stringBuilder.Append('\n');
                }
            }
            outValue = stringBuilder.ToString();
            return paramDictionary;
        }

        /// <summary>
        /// 将可编辑的内容转换为XML
        /// </summary>
        /// <param name="paramContent"></param>
        /// <param name="paramAnswers"></param>
        /// <returns></returns>
        public string FillBlankStringToXml(string paramContent, Dictionary<Guid, KeyValuePair<string, string>> paramAnswers)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The markup is built as a string and is not parsed here.
            stringBuilder.Append("<Root>");
            // This is the inverse of FillBlankXmlToString, and each line becomes a Paragraph.
            // Example: "A$#[1]#$B" splits on "$#[" into "A" and "1]#$B". "A" has no closer, so it
            // becomes a Run. "1]#$B" splits into "1" and "B", giving a FillInBlank for the id
            // whose number is "1", then a Run "B".
            string[] paragraphs = paramContent.Split(paragraphSeparator, StringSplitOptions.None);
            foreach (var paragraph in paragraphs)
            {
                stringBuilder.Append("<Paragraph>");
                string[] runs = paragraph.Split(runLeftSeparator, StringSplitOptions.None);
                foreach (var run in runs)
                {
                    string[] runLest = run.Split(runRightSeparator, StringSplitOptions.None);
                    // Only a piece with exactly one closer marks a blank; a piece with none or
                    // several closers is written whole as plain text. The text after the closer
                    // always becomes its own Run, even when it is empty.
                    if (runLest.Length == 2)
                    {
                        // The number is matched as a case-insensitive string against the numbers
                        // stored in the dictionary values.
                        var blank = paramAnswers.FirstOrDefault(s => string.Equals(runLest[0], s.Value.Key, StringComparison.CurrentCultureIgnoreCase));
                        stringBuilder.Append($"<FillInBlank id=\"");
                        stringBuilder.Append(blank.Key);
                        stringBuilder.Append($"\">");
                        // SecurityElement.Escape encodes <, >, &, quotes and apostrophes in the
                        // answer and run text before they go into the markup.
                        stringBuilder.Append(SecurityElement.Escape(blank.Value.Value));
                        stringBuilder.Append($"</FillInBlank>");
                        stringBuilder.Append($"<Run>");
                        stringBuilder.Append(SecurityElement.Escape(runLest[1]));
                        stringBuilder.Append($"</Run>");
                    }
                    else
                    {
                        stringBuilder.Append($"<Run>");
                        stringBuilder.Append(SecurityElement.Escape(run));
                        stringBuilder.Append($"</Run>");
                    }
                }
                stringBuilder.Append("</Paragraph>");
            }
            stringBuilder.Append("</Root>");
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// 干扰项数据模型
    /// </summary>
    public class DisturbItemsViewModel : NotificationObject
    {
        /// <summary>
        /// 所属Group
        /// </summary>
        public SettingViewModel Owner { get; set; }
        /// <summary>
        /// The setter on IsEditItem refreshes every distractor row, because their counts and flags
        /// change with it.
        /// </summary>
        private bool isEditItem;
        /// <summary>
        /// 是否为当前编辑项
        /// </summary>
        public bool IsEditItem { get { return isEditItem; } set { isEditItem = value; AllPropertyChanged(); } }
        /// <summary>
        /// 改变透明度
        /// </summary>
        public double Opacity { get { return (IsEditItem && Owner?.DisturbCount>0) ? 0.5 : 1; } }

        /// <summary>
        /// 干扰项的唯一标识
        /// </summary>
        public Guid ID { get; set; }
        /// <summary>
        /// 是否显示删除按钮
        /// </summary>
        public bool DeleteButtonCanShow { get { return !IsEditItem; } }
        /// <summary>
        /// 当添加按钮点击后,刷新原有的按钮标记
        /// </summary>
        public void AllPropertyChanged()
        {
            // Refreshes every row in the owner's distractor list, this one included, because each
            // row's flags depend on the whole list. With no Owner, nothing is raised.
            foreach (var item in Owner?.DisturbItemsViewModels?.Where(s => s != null) ?? new ObservableCollection<DisturbItemsViewModel>())
            {
                item.ThisPropertyChanged();
            }
        }
        /// <summary>
        /// 干扰项属性改变
        /// </summary>
        public void ThisPropertyChanged()
        {
            // Raises changes for this row's bindable properties only; AllPropertyChanged calls it
            // once per row.
            RaisePropertyChanged(nameof(Content));
            RaisePropertyChanged(nameof(IsShow));
            RaisePropertyChanged(nameof(IsPairShow));
            RaisePropertyChanged(nameof(DeleteButtonCanShow));
            RaisePropertyChanged(nameof(Opacity));
        }
        /// <summary>
        /// 当前项是否显示
        /// </summary>
        public bool IsShow
        {
            get
            {
                // The placeholder is shown while fewer than MaxDisturbCount real distractors
                // exist: 4 real ones show it, 5 hide it. The non-short-circuit | still evaluates
                // the count for real rows. With no Owner, the lifted comparison is false, so only
                // real rows show.
                return !IsEditItem | (Owner?.DisturbItemsViewModels?.Count(s => !s.IsEditItem) < Owner?.MaxDisturbCount);
            }
        }

        /// <summary>
        /// 当前项是否显示
        /// </summary>
        public bool IsPairShow
        {
            get
            {
                // This is the combined limit for the matching game. The placeholder shows while
                // real pairs plus real distractors stay under MaxCount: 4 pairs and 2 distractors
                // (6) show it, 4 and 3 (7) hide it.
                return !IsEditItem | ((Owner?.PairItemsViewModels?.Count(s => !s.IsEditItem)+Owner?.DisturbItemsViewModels?.Count(s => !s.IsEditItem)) < Owner?.MaxCount);
            }
        }
        /// <summary>
        /// Backs Content. When the placeholder receives non-blank text, the setter first has the
        /// owner promote this row and append a new placeholder, then stores the text.
        /// Whitespace-only input leaves the row a placeholder.
        /// </summary>
        private string content;
        /// <summary>
        /// 干扰项内容
        /// </summary>
        public string Content { get { return content; } set { if (IsEditItem && !string.IsNullOrWhiteSpace(value)) Owner.AddDisturbEditToEnd(); content = value; AllPropertyChanged(); } }
    }
    /// <summary>
    /// 连连看配置项
    /// </summary>
    public class PairItemsViewModel : NotificationObject
    {
        /// <summary>
        /// 所属Group
        /// </summary>
        public SettingViewModel Owner { get; set; }
        /// <summary>
        /// The setter on IsEditItem refreshes all sibling pair rows, since their counts depend on
        /// it.
        /// </summary>
        private bool isEditItem;
        /// <summary>
        /// 是否为当前编辑项
        /// </summary>
        public bool IsEditItem { get { return isEditItem; } set { isEditItem = value; AllPropertyChanged(); } }
        /// <summary>
        /// 改变透明度
        /// </summary>
        public double Opacity { get { return IsEditItem ? 0.5 : 1; } }
        /// <summary>
        /// 是否显示删除按钮
        /// </summary>
        public bool DeleteButtonCanShow { get { return (Owner?.PairItemsViewModels?.Count(s => !s.IsEditItem) ?? 0) > Owner.MinCount && !IsEditItem; } }
        /// <summary>
        /// 当前项是否显示
        /// </summary>
        public bool IsShow
        {
            get
            {
                // The pair placeholder shows only while the combined real count is under MaxCount
                // and every real pair has Content or Answer non-blank, so a real row left wholly
                // blank hides it. Example: 3 pairs, each with some text, and 2 distractors give 5
                // < 7, so it is shown.
                return !IsEditItem | (
                    (Owner?.PairItemsViewModels?.Count(s => !s.IsEditItem) + Owner?.DisturbItemsViewModels?.Count(s => !s.IsEditItem)) < Owner?.MaxCount
                    && Owner?.PairItemsViewModels?.Where(s => !s.IsEditItem).All(s => !string.IsNullOrWhiteSpace(s.Content) || !string.IsNullOrWhiteSpace(s.Answer)) == true);
            }
        }
        /// <summary>
        /// 连接项的内容唯一标识
        /// </summary>
        public Guid ContentID { get; set; }
        /// <summary>
        /// 匹配的答案的唯一标识
        /// </summary>
        public Guid AnswerID { get; set; }
        /// <summary>
        /// Backs Content. Typing non-blank text into either Content or Answer of the placeholder
        /// promotes it through AddEditToEnd, which gives it new IDs before the value is stored.
        /// </summary>
        private string content;
        /// <summary>
        /// 配对项的内容
        /// </summary>
        public string Content { get { return content; } set { if (IsEditItem && !string.IsNullOrWhiteSpace(value)) Owner.AddEditToEnd(); content = value; AllPropertyChanged(); } }
        private string answer;
        /// <summary>
        /// 配对项的答案
        /// </summary>
        public string Answer { get { return answer; } set { if (IsEditItem && !string.IsNullOrWhiteSpace(value)) Owner.AddEditToEnd(); answer = value; AllPropertyChanged(); } }
        /// <summary>
        /// 当前属性通知发生改变
        /// </summary>
        public void ThisPropertyChanged()
        {
            // Raises changes for this row's bindable properties only; the count-dependent ones are
            // IsShow and DeleteButtonCanShow.
            RaisePropertyChanged(nameof(Content));
            RaisePropertyChanged(nameof(Answer));
            RaisePropertyChanged(nameof(IsShow));
            RaisePropertyChanged(nameof(Opacity));
            RaisePropertyChanged(nameof(DeleteButtonCanShow));
        }
        /// <summary>
        /// 刷新一个章节中的所有关联项目的属性
        /// </summary>
        public void AllPropertyChanged()
        {
            // Refreshes every pair row in the owner's list, this one included, because the delete
            // and visibility flags of each row depend on the list's counts.
            foreach (var item in Owner?.PairItemsViewModels?.Where(s => s != null) ??new ObservableCollection<PairItemsViewModel>())
            {
                item.ThisPropertyChanged();
            }
        }
    }
}
