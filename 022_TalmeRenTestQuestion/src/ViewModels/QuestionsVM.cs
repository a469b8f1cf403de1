/*
 * View model for a WPF question browser that reads an Access question bank through AccessDBHelper.
 * It exposes observable lists of question types, complexities, a knowledge-point tree and the
 * loaded questions. Init must run first: it resolves the phase–subject relation id, fills the
 * filter caches and lists, loads the first page and raises Loaded. The filter methods then change
 * the current type, complexity or knowledge id and reload from page 1, while the two scroll
 * methods append later pages, using NextNumber to pick the next page. Queries are SQL strings
 * built in getSqlPageQuery and the lookup methods; list changes made in Init and the private
 * UpdateQuestions go through the owner window's Dispatcher.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.TestQuestion.Models;
using TalmeRen.TestQuestion.UI;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TalmeRen.TestQuestion.ViewModels
{
    public class QuestionsVM : NotificationObject
    {
        private ObservableCollection<QuestionDetail> lstQuestions;
        public ObservableCollection<QuestionDetail> LstQuestions
        {
            get { return lstQuestions; }
            set
            {
                this.lstQuestions = value;
                this.RaisePropertyChanged("LstQuestions");
            }
        }

        /// <summary>
        /// Cache of type rows from getTypeByPS, with the 全部 entry at id 0 first.
        /// UpdateQuestionsByType and GetQuestionData look names and ids up in it, so it stays null
        /// until Init has run.
        /// </summary>
        List<QuestionType> questionType { get; set; }
        private ObservableCollection<string> lstTypes;
        public ObservableCollection<string> LstTypes
        {
            get { return lstTypes; }
            set
            {
                this.lstTypes = value;
                this.RaisePropertyChanged("LstTypes");
            }
        }

        /// <summary>
        /// Cache from getComplexityByPS; UpdateQuestionsByComplexity matches the selected name
        /// against it to find the id.
        /// </summary>
        List<QuestionComplexity> questionComplexity { get; set; }
        private ObservableCollection<string> lstComplexity;
        public ObservableCollection<string> LstComplexity
        {
            get { return lstComplexity; }
            set
            {
                this.lstComplexity = value;
                this.RaisePropertyChanged("LstComplexity");
            }
        }

        /// <summary>
        /// Flat knowledge rows from getKnowledge. UpdateSortKnowledge links them into trees in
        /// place, and only the level-1 roots go into LstKnowledge.
        /// </summary>
        List<QuestionKnowledge> questionKnowledge { get; set; }
        private ObservableCollection<QuestionKnowledge> lstKnowledge;
        public ObservableCollection<QuestionKnowledge> LstKnowledge
        {
            get { return lstKnowledge; }
            set
            {
                this.lstKnowledge = value;
                this.RaisePropertyChanged("LstKnowledge");
            }
        }

        /// <summary>
        /// Shown until Init replaces it through UpdatePhaseSubjectText.
        /// </summary>
        private string phasesubjecttext = "小学语文, 全部";
        public string PhaseSubjectText
        {
            get { return phasesubjecttext; }
            set
            {
                this.phasesubjecttext = value;
                this.RaisePropertyChanged("PhaseSubjectText");
            }
        }

        /// <summary>
        /// False while loading, or when a reload returns no rows; the private UpdateQuestions sets
        /// it after binding.
        /// </summary>
        private bool showquestions;
        public bool ShowQuestions
        {
            get { return showquestions; }
            set
            {
                this.showquestions = value;
                this.RaisePropertyChanged("ShowQuestions");
            }
        }

        /// <summary>
        /// Shown while loading; the private UpdateQuestions changes it to the no-data message when
        /// a reload returns nothing.
        /// </summary>
        private string showtips = "载入数据中...";
        public string ShowTips
        {
            get { return showtips; }
            set
            {
                this.showtips = value;
                this.RaisePropertyChanged("ShowTips");
            }
        }

        AccessDBHelper accessDBHelper;
        /// <summary>
        /// Every query passes this connection string; |DataDirectory| is a placeholder that ADO.NET
        /// expands at run time.
        /// </summary>
        const string conString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=|DataDirectory|\TestQuestions\question.mdb";

        /// <summary>
        /// Ids chosen in Init. currentPsRelID scopes the question, type and knowledge queries, and
        /// it is 0 when the pair has no relation row.
        /// </summary>
        int currentPhaseID;
        int currentSubjectID;
        int currentPsRelID;

        /// <summary>
        /// Active filter ids, where 0 means no filter because getSqlPageQuery adds a condition only
        /// for non-zero ids. Choosing a type or complexity clears the knowledge filter, and
        /// choosing a knowledge point clears both of the others.
        /// </summary>
        int currentType;
        int currentComplexity;
        int currentKnowledge;

        /// <summary>
        /// The scroll methods derive the next page from this as NextNumber / 10 + 1. It is set to
        /// the real row count on every reload, but grows by a fixed 10 on each scroll load.
        /// </summary>
        int NextNumber { get; set; }
        /// <summary>
        /// Only getSqlPageQuery reads this; the scroll methods use the literal 10, so the two agree
        /// only while it stays 10.
        /// </summary>
        int pagesize = 10;
        /// <summary>
        /// Window whose Dispatcher carries the collection changes made in Init and in the private
        /// UpdateQuestions.
        /// </summary>
        WinTestQuestions Owner;
        /// <summary>
        /// Raised with null arguments at the end of Init, after all lists and the first questions
        /// are in place.
        /// </summary>
        public event EventHandler Loaded;

        public QuestionsVM(WinTestQuestions win)
        {
            Owner = win;
            // The helper is shared by all the query methods below, which open readers through it
            // with conString.
            this.accessDBHelper = new AccessDBHelper();
            // The question bank is built from TestQuestions\question.txt when its file is missing.
            accessDBHelper.CreateDataBase(@"TestQuestions\question.mdb",
                "create table t_data_phase(id integer, phase_name text(32))",
                "create table t_data_subject(id integer, subject_name text(32))",
                "create table t_data_phase_subject_rel(id integer, phase_id integer, subject_id integer)",
                "create table t_data_question_subject_rel(phase_name text(32), subject_name text(32))",
                "create table t_data_question_type(id integer, type_name text(32), ps_rel_id integer)",
                "create table t_data_complexity(id integer, complexity_name text(32))",
                "create table t_data_knowledge(id integer, parent_id integer, know_name text(64), know_level integer, know_order integer, ps_rel_id integer)",
                "create table t_data_question_info(id integer, stem memo, choice_question bit, options memo, analysis memo, new_answer memo, answer memo, " +
                    "type_id integer, ps_rel_id integer, complexity_id integer, knowledge_id text(32))");
            // The collections are created once here; Init and the reloads only clear and refill
            // them, so bindings to them keep working across calls.
            LstTypes = new ObservableCollection<string>();
            LstComplexity = new ObservableCollection<string>();
            LstKnowledge = new ObservableCollection<QuestionKnowledge>();
            LstQuestions = new ObservableCollection<QuestionDetail>();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="phase">phase</param>
        /// <param name="subject">subject</param>
        public void Init(int phase, int subject)
        {
            // Hides the question list and shows the loading tip until the first page is bound.
            this.ShowQuestions = false;
            this.ShowTips = "载入数据中...";

            UpdatePhaseSubjectText(phase, subject);
            currentPhaseID = phase;
            currentSubjectID = subject;
            // A phase–subject pair with no relation row yields 0, and the later queries then
            // filter on ps_rel_id = 0.
            currentPsRelID = getPhaseSubjectRelID(phase, subject);

            //获取类型
            questionType = getTypeByPS(currentPsRelID);                 //获取数据
            // Dispatcher.Invoke runs the change synchronously on the window's thread, so Init can
            // run on another thread while the bound collection changes only on the UI thread. The
            // short sleep after each add spaces the updates out.
            this.Owner.Dispatcher.Invoke(new Action(() => LstTypes.Clear()));       //先清空UI里的数据
            foreach (var item in questionType)        //再绑定到UI
            {
                this.Owner.Dispatcher.Invoke(new Action(() => LstTypes.Add(item.name)));
                Thread.Sleep(10);
            }

            //获取难度
            questionComplexity = getComplexityByPS();
            this.Owner.Dispatcher.Invoke(new Action(() => LstComplexity.Clear()));
            foreach (var item in questionComplexity)
            {
                this.Owner.Dispatcher.Invoke(new Action(() => LstComplexity.Add(item.name)));
                Thread.Sleep(10);
            }

            //获取知识点
            questionKnowledge = getKnowledge(currentPsRelID);
            // The tree must be built before binding, since only the roots it returns are added to
            // LstKnowledge.
            var lstks = UpdateSortKnowledge();
            this.Owner.Dispatcher.Invoke(new Action(() => LstKnowledge.Clear()));
            foreach (var item in lstks)
            {
                this.Owner.Dispatcher.Invoke(new Action(() => LstKnowledge.Add(item)));
                Thread.Sleep(10);
            }

            //获取题目
            var qes = GetQuestionData(1, currentPsRelID);
            this.NextNumber = qes.Count;
            UpdateQuestions(qes);

            Loaded?.Invoke(this, null);
        }

        /// <summary>
        /// 更新题目上下滚动
        /// </summary>
        /// <param name="topindex">ScrollViewer.VerticalOffset</param>
        public void UpdateQuestions(int topindex)
        {
            // Loads more when the offset nears the end of what was requested: with NextNumber 20,
            // an offset of 11 passes because 11 > 10. This method changes LstQuestions without the
            // Dispatcher, so it must be called on the UI thread.
            if (topindex > (this.NextNumber - 10))
            {
                // After a full first load this gives 20 / 10 + 1 = 3, skipping page 2 because page
                // 1 already returned 20 rows. After a short load, for example NextNumber 15,
                // pagecur is 2, the query returns rows 11 to 20, and rows 11 to 15 are already
                // listed.
                int pagecur = NextNumber / 10 + 1;
                List<QuestionDetail> lst = GetQuestionData(pagecur, currentPsRelID, currentType, currentComplexity, currentKnowledge);
                // NextNumber grows by a full page even when the query returns fewer rows. A page
                // past the end of the data still returns the oldest rows, which are already shown
                // and are skipped below.
                NextNumber += 10;
                foreach (QuestionDetail item in lst)
                {
                    // Rows whose id is already listed are dropped, and num continues from the
                    // current count, so numbering has no gaps.
                    if (LstQuestions.Any(q => q.id == item.id))
                    {
                        continue;
                    }
                    item.num = LstQuestions.Count + 1;
                    this.LstQuestions.Add(item);
                }
            }
        }

        /// <summary>
        /// 更新UpdateQuestions
        /// </summary>
        /// <param name="topindex">ScrollViewer.VerticalOffset</param>
        /// <param name="increase">ScrollViewer.VerticalOffset 是否增大，true是，false否</param>
        public void UpdateQuestions(int topindex, bool increase)
        {
            // This sliding-window variant keeps the list short. It drops up to the oldest 10 items
            // and then appends the next page, without renumbering num.
            if (topindex > 20 && increase)
            {
                // The count check stops the loop early when fewer than 10 items remain, so
                // RemoveAt never runs on an empty list.
                for (int i = 0; i < 10 && LstQuestions.Count > 0; i++)
                {
                    LstQuestions.RemoveAt(0);
                }
                // The page still comes from NextNumber, which the removals do not change, so the
                // window keeps moving forward. Unlike the other scroll method, this one does not
                // check for duplicate ids and does not use the Dispatcher.
                int pagecur = NextNumber / 10 + 1;
                List<QuestionDetail> lst = GetQuestionData(pagecur, currentPsRelID, currentType, currentComplexity, currentKnowledge);
                NextNumber += 10;
                foreach (QuestionDetail item in lst)
                {
                    this.LstQuestions.Add(item);
                }
            }
        }

        /// <summary>
        /// 更新题目
        /// </summary>
        /// <param name="lsts">题目列表</param>
        void UpdateQuestions(List<QuestionDetail> lsts)
        {
            // Replaces the whole list, so numbering restarts at 1.
            this.Owner.Dispatcher.Invoke(new Action(() => LstQuestions.Clear()));       //先清空UI里的数据
            for (int i = 0; i < lsts.Count; i++)                //再绑定到UI
            {
                lsts[i].num = i + 1;
                // Invoke blocks until the lambda has run, so the captured loop variable i is read
                // before the loop advances it.
                this.Owner.Dispatcher.Invoke(new Action(() => LstQuestions.Add(lsts[i])));
                Thread.Sleep(10);
            }
            // Every Invoke above has returned by this point, so the count includes all of the
            // added items.
            if (LstQuestions.Count > 0)
            {
                this.ShowQuestions = true;
            }
            else
            {
                this.ShowQuestions = false;
                this.ShowTips = "暂无数据";
            }
        }

        /// <summary>
        /// 通过类型过滤
        /// </summary>
        /// <param name="type">题目类型</param>
        public void UpdateQuestionsByType(string type)
        {
            // A name not in the cache leaves every filter unchanged. 全部 matches the id-0 entry, so
            // it removes the type filter while keeping the complexity filter.
            var one = questionType.FirstOrDefault(i => i.name == type);
            if (one != null)
            {
                currentType = one.id;
                //重置
                currentKnowledge = 0;
                // Knowledge is left at its default of 0, matching the reset above. NextNumber
                // takes the real row count, so the next scroll load starts from it.
                var lst = GetQuestionData(1, currentPsRelID, currentType, currentComplexity);
                NextNumber = lst.Count;
                UpdateQuestions(lst);
            }
        }

        /// <summary>
        /// 通过难度过滤
        /// </summary>
        /// <param name="complexity">题目难度</param>
        public void UpdateQuestionsByComplexity(string complexity)
        {
            // Works like UpdateQuestionsByType: an unknown name is ignored, 全部 (id 0) clears the
            // complexity filter, the type filter stays, and the knowledge filter is reset.
            var one = questionComplexity.FirstOrDefault(i => i.name == complexity);
            if (one != null)
            {
                currentComplexity = one.id;
                currentKnowledge = 0;
                var lst = GetQuestionData(1, currentPsRelID, currentType, currentComplexity);
                NextNumber = lst.Count;
                UpdateQuestions(lst);
            }
        }

        /// <summary>
        /// 更新、排序知识点
        /// </summary>
        List<QuestionKnowledge> UpdateSortKnowledge()
        {
            // Builds the tree one level at a time from level 1, so a row is attached only after
            // all rows of lower levels have been placed. Within a level, rows keep the reader's
            // order, and the order value is not applied.
            List<QuestionKnowledge> lstknow = new List<QuestionKnowledge>();
            int levelindex = 1;
            var one = questionKnowledge.FindAll(i => i.level == levelindex);
            // The loop stops at the first level with no rows. If there is no level 2, for example,
            // level-3 rows are never attached.
            while (one != null && one.Count > 0)
            {
                foreach (var item in one)
                {
                    if (levelindex == 1)
                    {
                        lstknow.Add(item);
                    }
                    else
                    {
                        // The parent is searched among all loaded rows, not only the previous
                        // level. A parent_id that matches no loaded id makes oknow null, and
                        // Children.Add then throws a NullReferenceException.
                        var oknow = questionKnowledge.FirstOrDefault(i => i.id == item.parentid);
                        oknow.Children.Add(item);
                    }
                }
                levelindex++;
                one = questionKnowledge.FindAll(i => i.level == levelindex);
            }
            return lstknow;
        }

        /// <summary>
        /// 通过知识点过滤
        /// </summary>
        /// <param name="knowledgeid">知识点ID</param>
        public void UpdateQuestionsByKnowledge(int knowledgeid)
        {
            // Clearing type and complexity means only the relation and knowledge conditions apply,
            // both to this reload and to later scroll loads.
            this.currentKnowledge = knowledgeid;
            currentType = 0;
            currentComplexity = 0;
            var lst = GetQuestionData(1, currentPsRelID, currentType, currentComplexity, currentKnowledge);
            NextNumber = lst.Count;
            UpdateQuestions(lst);
        }

        /// <summary>
        /// 获取一页题目
        /// </summary>
        /// <param name="pagenum">第几页</param>
        /// <param name="psRelID">PhaseSubjectRelID</param>
        /// <param name="type">TypeID</param>
        /// <param name="complexity">ComplexityID</param>
        /// <param name="knowledge">KnowledgeID</param>
        /// <returns></returns>
        List<QuestionDetail> GetQuestionData(int pagenum, int psRelID, int type = 0, int complexity = 0, int knowledge = 0)
        {
            List<QuestionDetail> lsts = new List<QuestionDetail>();

            string sqlpagequery = getSqlPageQuery(pagenum, psRelID, type, complexity, knowledge);
            System.Data.Common.DbDataReader table = accessDBHelper.ExecuteReader(sqlpagequery, conString);

            // Each row becomes a QuestionDetail, and a null column leaves its field at the
            // default. complexity_id and knowledge_id are not copied.
            while (table.Read())
            {
                QuestionDetail qes = new QuestionDetail();
                if (table["id"] != DBNull.Value)
                {
                    qes.id = table["id"].ToString();
                }
                if (table["stem"] != DBNull.Value)
                {
                    qes.stem = table["stem"].ToString();
                }
                if (table["choice_question"] != DBNull.Value)
                {
                    // The bit column arrives as a bool whose text is True or False, and bool.Parse
                    // reads that text back.
                    qes.choice_question = bool.Parse(table["choice_question"].ToString());
                }
                if (table["options"] != DBNull.Value)
                {
                    qes.options = table["options"].ToString();
                }
                if (table["analysis"] != DBNull.Value)
                {
                    qes.analysis = table["analysis"].ToString();
                }
                if (table["new_answer"] != DBNull.Value)
                {
                    qes.new_answer = table["new_answer"].ToString();
                }
                if (table["answer"] != DBNull.Value)
                {
                    qes.answer = table["answer"].ToString();
                }
                if (table["type_id"] != DBNull.Value)
                {
                    // type_id becomes a display name through the cached questionType list, so Init
                    // must have loaded that list first. An id with no cached type leaves type
                    // unset.
                    var typeid = table["type_id"].ToString();                                //获取表结果的原始数据
                    var types = int.Parse(typeid);                                                    //转化一下方便对比
                    var one = questionType.FirstOrDefault(i => i.id == types);          //查询出这个对应的类型
                    if (one != null)
                    {
                        qes.type = one.name;                                                //绑定到结果数据
                    }
                }

                lsts.Add(qes);
            }
            table.Close();

            return lsts;
        }

        /// <summary>
        /// 获取指定页题目的查询语句
        /// </summary>
        /// <param name="pagenum">当前页码</param>
        /// <param name="psRelId">PhaseSubjectRelID</param>
        /// <param name="type">TypeID</param>
        /// <param name="complexity">ComplexityID</param>
        /// <param name="knowledge">KnowledgeID</param>
        /// <returns></returns>
        string getSqlPageQuery(int pagenum, int psRelId, int type, int complexity, int knowledge)
        {
            string sql = string.Empty;

            string typequery = string.Empty;
            string complexityquery = string.Empty;
            string knowledgequery = string.Empty;
            string alllikeknowledge = string.Empty;

            // Each filter is appended only for a non-zero id. The ids are integers, so they go
            // into the text without quoting.
            if (type != 0)
            {
                typequery = " and type_id = " + type.ToString();
            }
            if (complexity != 0)
            {
                complexityquery = " and complexity_id =" + complexity.ToString();
            }
            if (knowledge != 0)
            {
                // knowledge_id is a text column, so the id is quoted. With no wildcard, LIKE
                // matches the whole value: knowledge 12 matches '12' but not '112' or '12,13'.
                knowledgequery = " and knowledge_id  LIKE '" + knowledge.ToString() + "'";
            }

            // Page 1, and any value below 1, returns two pages at once, up to 20 rows with the
            // newest id first.
            if (pagenum <= 1)
            {
                sql = "select top " + (this.pagesize * 2).ToString() + " * from t_data_question_info where ps_rel_id = " + psRelId.ToString() + typequery + complexityquery + knowledgequery + " order by id desc;";
            }
            else
            {
                // Access SQL has no OFFSET, so a page is cut out with nested TOP. The inner query
                // takes the newest pagesize * pagenum rows, the middle one keeps the 10 lowest ids
                // among them, and the outer one restores newest-first order. For pagenum 3, that
                // keeps ranks 21 to 30 of the newest 30.
                sql = "select * from (select top " + this.pagesize.ToString() + " * from (select top " + (this.pagesize * pagenum).ToString() + " * from t_data_question_info where ps_rel_id = " + psRelId.ToString() + typequery + complexityquery + knowledgequery + " order by id desc) order by id) order by id desc";
            }

            return sql;
        }

        /// <summary>
        /// 获取子科目
        /// </summary>
        /// <param name="type">阶段名称</param>
        /// <returns></returns>
        public List<string> getSubjects(string type)
        {
            // The phase name passes through escapeSql before quoting. Subject names come back in
            // reader order, and null values are skipped.
            string sql = "select * from t_data_question_subject_rel where phase_name = '" + escapeSql(type) + "';";

            System.Data.Common.DbDataReader table = accessDBHelper.ExecuteReader(sql, conString);

            List<string> lsts = new List<string>();
            while (table.Read())
            {
                if (table["subject_name"] != DBNull.Value)
                {
                    lsts.Add(table["subject_name"].ToString());
                }
            }
            table.Close();

            return lsts;
        }

        /// <summary>
        /// 获取科目ID
        /// </summary>
        /// <param name="name">科目名称</param>
        /// <returns></returns>
        public int getSubjectID(string name)
        {
            // Returns the first non-null id for the name, or 0 when none exists; callers then pass
            // that 0 on as the id.
            int result = 0;
            string sql = "select id from t_data_subject where subject_name = '" + escapeSql(name) + "';";
            System.Data.Common.DbDataReader table = accessDBHelper.ExecuteReader(sql, conString);
            while (table.Read())
            {
                if (table["id"] != DBNull.Value)
                {
                    result = int.Parse(table["id"].ToString());
                    break;
                }
            }
            table.Close();

            return result;
        }

        /// <summary>
        /// 获取阶段ID
        /// </summary>
        /// <param name="name">阶段名称</param>
        /// <returns></returns>
        public int getPhaseID(string name)
        {
            // Same lookup as getSubjectID, against the phase table: the first non-null id, or 0.
            int result = 0;
            string sql = "select id from t_data_phase where phase_name = '" + escapeSql(name) + "';";
            System.Data.Common.DbDataReader table = accessDBHelper.ExecuteReader(sql, conString);
            while (table.Read())
            {
                if (table["id"] != DBNull.Value)
                {
                    result = int.Parse(table["id"].ToString());
                    break;
                }
            }
            table.Close();

            return result;
        }

        /// <summary>
        /// 获取科目及阶段的对应关系
        /// </summary>
        /// <param name="phase"></param>
        /// <param name="subject"></param>
        /// <returns></returns>
        public int getPhaseSubjectRelID(int phase, int subject)
        {
            // Returns 0 when the pair has no relation row, and Init keeps that 0 as
            // currentPsRelID.
            int result = 0;
            string sql = "select id from t_data_phase_subject_rel where phase_id = " + phase.ToString() + " and subject_id = " + subject.ToString() + ";";
            System.Data.Common.DbDataReader table = accessDBHelper.ExecuteReader(sql, conString);
            while (table.Read())
            {
                if (table["id"] != DBNull.Value)
                {
                    result = int.Parse(table["id"].ToString());
                    break;
                }
            }
            table.Close();

            return result;
        }

        /// <summary>
        /// 通过PhaseSubjectRelID获取类型
        /// </summary>
        /// <param name="psrelID"></param>
        /// <returns></returns>
        List<QuestionType> getTypeByPS(int psrelID)
        {
            string sql = "select * from t_data_question_type where ps_rel_id = " + psrelID.ToString() + ";";

            System.Data.Common.DbDataReader table = accessDBHelper.ExecuteReader(sql, conString);

            List<QuestionType> lsts = new List<QuestionType>();

            // 全部 is inserted first with id 0, so selecting it clears the type filter. A row with a
            // null id also keeps id 0 and acts the same way.
            QuestionType all = new QuestionType { name = "全部", id = 0 };
            lsts.Add(all);
            while (table.Read())
            {
                QuestionType qes = new QuestionType();
                if (table["type_name"] != DBNull.Value)
                {
                    qes.name = table["type_name"].ToString();
                }
                if (table["id"] != DBNull.Value)
                {
                    qes.id = int.Parse(table["id"].ToString());
                }

                lsts.Add(qes);
            }
            table.Close();
            return lsts;
        }

        /// <summary>
        /// 获取难度
        /// </summary>
        /// <returns></returns>
        List<QuestionComplexity> getComplexityByPS()
        {
            // Unlike the type and knowledge queries, this reads every complexity row with no
            // relation filter, so all phase–subject pairs share one list.
            string sql = "select * from t_data_complexity;";

            System.Data.Common.DbDataReader table = accessDBHelper.ExecuteReader(sql, conString);

            List<QuestionComplexity> lsts = new List<QuestionComplexity>();

            // As with types, 全部 comes first with id 0 and means no complexity filter.
            QuestionComplexity all = new QuestionComplexity { name = "全部", id = 0 };
            lsts.Add(all);
            while (table.Read())
            {
                QuestionComplexity qes = new QuestionComplexity();
                if (table["complexity_name"] != DBNull.Value)
                {
                    qes.name = table["complexity_name"].ToString();
                }
                if (table["id"] != DBNull.Value)
                {
                    qes.id = int.Parse(table["id"].ToString());
                }

                lsts.Add(qes);
            }
            table.Close();
            return lsts;
        }

        /// <summary>
        /// 获取知识点
        /// </summary>
        /// <param name="psRelID"></param>
        /// <returns></returns>
        List<QuestionKnowledge> getKnowledge(int psRelID)
        {
            // Loads the flat rows for the relation. Null columns leave fields at their defaults,
            // and parent links are resolved later by UpdateSortKnowledge.
            List<QuestionKnowledge> lsts = new List<QuestionKnowledge>();

            string sql = "select * from t_data_knowledge where ps_rel_id = " + psRelID.ToString() + ";";

            System.Data.Common.DbDataReader table = accessDBHelper.ExecuteReader(sql, conString);
            while (table.Read())
            {
                QuestionKnowledge qes = new QuestionKnowledge();
                if (table["id"] != DBNull.Value)
                {
                    qes.id = int.Parse(table["id"].ToString());
                }
                if (table["parent_id"] != DBNull.Value)
                {
                    qes.parentid = int.Parse(table["parent_id"].ToString());
                }
                if (table["know_name"] != DBNull.Value)
                {
                    qes.name = table["know_name"].ToString();
                }
                if (table["know_level"] != DBNull.Value)
                {
                    qes.level = int.Parse(table["know_level"].ToString());
                }
                if (table["know_order"] != DBNull.Value)
                {
                    qes.order = int.Parse(table["know_order"].ToString());
                }
                lsts.Add(qes);
            }
            table.Close();

            return lsts;
        }

        /// <summary>
        /// 获取年级
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<string> getGrade(string type)
        {
            // Returns the single 全部 entry whatever the argument is, and runs no query.
            return new List<string> { "全部" };
        }

        /// <summary>
        /// 获取阶段和科目的对于关系文本
        /// </summary>
        /// <param name="phaseid">阶段ID</param>
        /// <param name="subjectid">科目ID</param>
        void UpdatePhaseSubjectText(int phaseid, int subjectid)
        {
            try
            {
                string phasename = string.Empty;
                string subjectname = string.Empty;
                // The phase name is read first, then the subject name. A missing row leaves its
                // part empty: a phase found with no subject gives the phase name followed by ",
                // 全部".
                string sql = "select phase_name from t_data_phase where  id= " + phaseid.ToString() + ";";
                System.Data.Common.DbDataReader table = accessDBHelper.ExecuteReader(sql, conString);
                while (table.Read())
                {
                    if (table["phase_name"] != DBNull.Value)
                    {
                        phasename = table["phase_name"].ToString();
                        break;
                    }
                }

                sql = "select subject_name from t_data_subject where  id= " + subjectid.ToString() + ";";
                table = accessDBHelper.ExecuteReader(sql, conString);
                while (table.Read())
                {
                    if (table["subject_name"] != DBNull.Value)
                    {
                        subjectname = table["subject_name"].ToString();
                        break;
                    }
                }
                table.Close();

                // The names are joined with no separator, and the trailing 全部 matches the
                // unfiltered state after Init.
                PhaseSubjectText = phasename + subjectname + ", 全部";
            }
            catch (Exception)
            {
                // The catch rethrows the same exception with its stack trace, so a failed lookup
                // leaves Init before any list is loaded.
                throw;
            }
        }


        /// <summary>
        /// 获取所有选中的话题
        /// </summary>
        /// <returns></returns>
        public List<QuestionDetail> FindAllSelectedQuestions()
        {
            List<QuestionDetail> lst = new List<QuestionDetail>();

            // Only questions now in LstQuestions are searched, so items dropped by the
            // sliding-window scroll or cleared by a reload are not returned. ToList takes a
            // snapshot before filtering.
            var panedlst = this.LstQuestions.ToList();
            lst = panedlst.FindAll(i => i.Selected);
            return lst;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始文本</param>
        /// <returns></returns>
        static string escapeSql(string value)
        {
            // Doubles each single quote so the text can sit inside a quoted SQL literal; null
            // becomes an empty string.
            return (value ?? string.Empty).Replace("'", "''");
        }

    }
}
