using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TalmeRen.TestQuestion.Models;
using TalmeRen.TestQuestion.ViewModels;
using Xunit;

namespace TalmeRen.Tests.Part022
{
    public class QuestionsVMTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private static string PageQuery(int pagenum, int psRelId, int type = 0, int complexity = 0, int knowledge = 0)
        {
            var vm = new QuestionsVM(null);
            return (string)typeof(QuestionsVM).GetMethod("getSqlPageQuery", Private)
                .Invoke(vm, new object[] { pagenum, psRelId, type, complexity, knowledge });
        }

        // The first page loads two pages at once, for the phase-subject relation it is given.
        [Fact]
        public void PageQuery_FirstPage_TakesTwoPagesOfTheGivenRelation()
        {
            Assert.Equal("select top 20 * from t_data_question_info where ps_rel_id = 7 order by id desc;", PageQuery(1, 7));
        }

        // Later pages take the n-th block of ten through nested TOP queries; each filter set adds its condition.
        [Fact]
        public void PageQuery_LaterPageWithFilters_TakesTheNthBlockWithEachCondition()
        {
            Assert.Equal("select * from (select top 10 * from (select top 30 * from t_data_question_info where ps_rel_id = 7"
                + " and type_id = 3 and complexity_id =2 and knowledge_id  LIKE '41' order by id desc) order by id) order by id desc",
                PageQuery(3, 7, 3, 2, 41));
            Assert.Equal("select * from (select top 10 * from (select top 20 * from t_data_question_info where ps_rel_id = 7"
                + " and complexity_id =2 order by id desc) order by id) order by id desc",
                PageQuery(2, 7, 0, 2));
        }

        // The knowledge tree is built level by level: roots from level 1, every deeper node under its parent.
        [Fact]
        public void UpdateSortKnowledge_HangsEachLevelUnderItsParent()
        {
            var vm = new QuestionsVM(null);
            var nodes = new List<QuestionKnowledge>
            {
                new QuestionKnowledge { id = 5, parentid = 2, level = 3, name = "c" },
                new QuestionKnowledge { id = 1, level = 1, name = "a" },
                new QuestionKnowledge { id = 3, parentid = 1, level = 2, name = "a2" },
                new QuestionKnowledge { id = 2, parentid = 1, level = 2, name = "a1" },
                new QuestionKnowledge { id = 4, level = 1, name = "b" },
            };
            typeof(QuestionsVM).GetProperty("questionKnowledge", Private).SetValue(vm, nodes);

            var roots = (List<QuestionKnowledge>)typeof(QuestionsVM).GetMethod("UpdateSortKnowledge", Private).Invoke(vm, null);

            Assert.Equal(new[] { 1, 4 }, roots.Select(node => node.id));
            Assert.Equal(new[] { 3, 2 }, roots[0].Children.Select(node => node.id));
            Assert.Equal(5, roots[0].Children[1].Children.Single().id);
            Assert.Empty(roots[1].Children);
        }
    }
}
