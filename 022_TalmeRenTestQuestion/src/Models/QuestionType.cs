/*
 * Plain data holder pairing a display name with an integer id.
 */
using System;

namespace TalmeRen.TestQuestion.Models
{
    public class QuestionType
    {
        public String name { get; set; }
        public int id { get; set; }
    }
}
