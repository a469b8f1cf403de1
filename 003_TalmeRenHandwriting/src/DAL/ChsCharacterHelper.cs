/*
 * Looks up one Chinese character's dictionary entry in a Jet OLEDB database through a lazily
 * created single instance. QueryByCharacter first makes sure the database exists, escapes the
 * character into a SQL literal and passes the query to Query. Query copies the first matching
 * row's columns into an SWChsCharacter. Errors give null, while a character with no row gives an
 * object with nothing set.
 */
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Utilities;
using System;
using System.Linq;

namespace TalmeRen.Handwriting.DAL
{
    /// <summary>
    /// 中文数据库操作类
    /// </summary>
    public class ChsCharacterHelper
    {
        /// <summary>
        /// Set on the first read of Instance and reused afterwards; the private constructor leaves
        /// Instance as the only way to get an object.
        /// </summary>
        private static ChsCharacterHelper instance;
        //连接字符串
        private const string connString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=|DataDirectory|\Database\XHZD.dll";
        private ChsCharacterHelper()
        {
        }
        /// <summary>
        /// 实例
        /// </summary>
        public static ChsCharacterHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ChsCharacterHelper();
                }
                return instance;
            }
        }
        /// <summary>
        /// 根据文字查询对应的详细信息
        /// </summary>
        /// <param name="strCharacter"></param>
        /// <returns></returns>
        public SWChsCharacter QueryByCharacter(string strCharacter)
        {
            SWChsCharacter chsCharacter = new SWChsCharacter();
            try
            {
                // The dictionary is built from Database\XHZD.txt when its file is missing.
                AccessDBHelper.Instance.CreateDataBase(@"Database\XHZD.dll", "create table zidian([Character] text(8), FivePen text(16), Radical text(8), " +
                    "StrokeCount integer, NoRadicalStrokeCount integer, PinYin text(64), Simple memo, Detailed memo)");
                // Single quotes are doubled so that a quote inside the character stays within the
                // literal; a null argument searches for the empty string.
                String strSql = string.Format("select * from zidian where Character='{0}'", (strCharacter ?? string.Empty).Replace("'", "''"));
                chsCharacter = this.Query(strSql);
            }
            catch (Exception)
            {
                // Any failure in creation or query yields null, which differs from the empty
                // object returned when no row matches.
                return null;
            }
            return chsCharacter;
        }
        private SWChsCharacter Query(string sql)
        {
            SWChsCharacter chsCharacter = new SWChsCharacter();
            // A null reader skips reading and returns the new object with no fields set.
            var reader =  AccessDBHelper.Instance.ExecuteReader(sql,connString);
            if (reader != null)
            {
                // Both paths at the end of the loop body break, so only the first row is read even
                // if the table holds duplicates.
                while (reader.Read())
                {
                    if (reader["Character"] != DBNull.Value)
                    {
                        chsCharacter.StrCharacter = reader["Character"].ToString();
                    }
                    if (reader["FivePen"] != DBNull.Value)
                    {
                        chsCharacter.StrFivePen = reader["FivePen"].ToString();
                    }
                    if (reader["Radical"] != DBNull.Value)
                    {
                        chsCharacter.StrRadical = reader["Radical"].ToString();
                    }
                    if (reader["StrokeCount"] != DBNull.Value)
                    {
                        chsCharacter.StrStrokeCount = reader["StrokeCount"].ToString();
                    }
                    if (reader["NoRadicalStrokeCount"] != DBNull.Value)
                    {
                        chsCharacter.StrNoRadicalStrokeCount = reader["NoRadicalStrokeCount"].ToString();
                    }
                    if (reader["PinYin"] != DBNull.Value)
                    {
                        chsCharacter.StrPinYinList = reader["PinYin"].ToString();
                        if (!string.IsNullOrEmpty(chsCharacter.StrPinYinList))
                        {
                            // The first comma-separated entry becomes the main pinyin: a stored
                            // list "xing,hang" gives StrPinyin "xing" and keeps the full list in
                            // StrPinYinList.
                            if (chsCharacter.StrPinYinList.IndexOf(",") > -1)
                            {
                                chsCharacter.StrPinyin = chsCharacter.StrPinYinList.Substring(0, chsCharacter.StrPinYinList.IndexOf(","));
                            }
                            else
                            {
                                chsCharacter.StrPinyin = chsCharacter.StrPinYinList;
                            }
                        }
                    }
                    if (reader["Simple"] != DBNull.Value)
                    {
                        // Stored <br> tags become CRLF line breaks in the returned text.
                        chsCharacter.StrSimple = reader["Simple"].ToString().Replace("<br>", "\r\n");
                    }
                    if (reader["Detailed"] != DBNull.Value)
                    {
                        chsCharacter.StrDetailed = reader["Detailed"].ToString().Replace("<br>", "\r\n");
                        break;
                    }
                    break;
                }
                reader.Close();
            }
            return chsCharacter;
        }
    }
}
