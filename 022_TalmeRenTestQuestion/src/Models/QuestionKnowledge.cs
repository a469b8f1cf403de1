/*
 * Tree node linked both by parentid and by a Children list that the constructor starts empty;
 * selecting one in WinTestQuestions filters questions by its id.
 */
using System.Collections.Generic;

namespace TalmeRen.TestQuestion.Models
{
    public class QuestionKnowledge
    {
        public QuestionKnowledge()
        {
            Children = new List<QuestionKnowledge>();
        }    
    
        public int parentid {get;set;}
        public int id { get; set; }
        public string name { get; set; }
        public int level { get; set; }
        public int order { get; set; }
        public List<QuestionKnowledge> Children { get; set; }
    }
}
