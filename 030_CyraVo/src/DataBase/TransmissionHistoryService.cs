/*
 * Keeps a history of transfer tasks in the LessonRecorder table of an Access database, opened
 * through the Jet OLE DB provider, and turns its rows into TransmissionLog objects. Each method
 * builds a SQL string, passes its text values through EscapeSql, and hands the statement with the
 * shared connection string to AccessDBHelper. Both query methods use ReadData to copy columns into
 * objects, and the write methods report success as a bool. Failures are logged and returned as
 * null or false instead of thrown, except for the first select in AddOrUpdateRecord.
 */
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud.Enums;
using CyraVo.Entity;
using BrasatorLog;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace CyraVo.DataBase
{
    /// <summary>
    /// 传输历史记录服务
    /// </summary>
    public class TransmissionHistoryService
    {
        /// <summary>
        /// Created on the first read of Instance. The private constructor means Instance is the
        /// only way to get an object.
        /// </summary>
        private static TransmissionHistoryService instance;

        TransmissionHistoryService() { }

        public static TransmissionHistoryService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TransmissionHistoryService();
                }
                return instance;
            }
        }

        /// <summary>
        /// 连接字符串
        /// </summary>
        const string ConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=|DataDirectory|\\TL.dll";

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so it stays inside a quoted SQL literal: it's becomes
            // it''s. Null passes through as null, which string.Format then writes as nothing
            // between the quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询记录
        /// </summary>
        /// <returns></returns>
        public List<TransmissionLog> QueryLessonRecords(string userId)
        {
            DbDataReader dataReader = null;
            try
            {
                ///查询数据库
                string strSql = string.Format("select * from LessonRecorder where UserId='{0}'", EscapeSql(userId));
                dataReader = AccessDBHelper.Instance.ExecuteReader(strSql, ConnString);
                // ReadData closes the reader in its own finally, so the IsClosed check below
                // normally finds it already closed.
                return ReadData(dataReader);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "TransmissionHistoryService", "QueryLessonRecords", ex);
                // A null return means the query failed, while an empty list means no rows matched,
                // so callers can tell the two apart.
                return null;
            }
            finally
            {
                if (dataReader != null && !dataReader.IsClosed)
                    dataReader.Close();
            }
        }

        /// <summary>
        /// 查询所有记录
        /// </summary>
        /// <returns></returns>
        public List<TransmissionLog> QueryAllLessonRecords()
        {
            DbDataReader dataReader = null;
            try
            {
                ///查询数据库
                string strSql = "select * from LessonRecorder";
                dataReader = AccessDBHelper.Instance.ExecuteReader(strSql, ConnString);
                return ReadData(dataReader);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "TransmissionHistoryService", "QueryLessonRecords", ex);
                return null;
            }
            finally
            {
                if (dataReader != null && !dataReader.IsClosed)
                    dataReader.Close();
            }
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="dataReader"></param>
        /// <returns></returns>
        private List<TransmissionLog> ReadData(DbDataReader dataReader)
        {
            // Returning before the try keeps the finally from calling Close on a null reader.
            if (dataReader == null)
                return null;
            var lstLogs = new List<TransmissionLog>();

            try
            {
                while (dataReader.Read())
                {
                    var log = new TransmissionLog();


                    // Each column is copied only when it is not DBNull. A null column leaves the
                    // property at its default: null for strings and 0 for the percent.
                    if (dataReader["TaskId"] != DBNull.Value)
                    {
                        log.TaskId = dataReader["TaskId"].ToString();
                    }

                    if (dataReader["BucketName"] != DBNull.Value)
                    {
                        log.BucketName = dataReader["BucketName"].ToString();
                    }

                    if (dataReader["ObjectKey"] != DBNull.Value)
                    {
                        log.ObjectKey = dataReader["ObjectKey"].ToString();
                    }

                    if (dataReader["LocalFileName"] != DBNull.Value)
                    {
                        log.LocalFileName = dataReader["LocalFileName"].ToString();
                    }
                    if (dataReader["State"] != DBNull.Value)
                    {
                        ExecutionState state;
                        // A State text that Enum.TryParse cannot read, such as an unknown name,
                        // leaves State at the enum's default.
                        if (Enum.TryParse(dataReader["State"].ToString(), out state))
                        {
                            log.State = state;
                        }
                    }

                    if (dataReader["UserId"] != DBNull.Value)
                    {
                        log.UserId = dataReader["UserId"].ToString();
                    }

                    if (dataReader["TransferedPercent"] != DBNull.Value)
                    {
                        log.TransferedPercent = dataReader["TransferedPercent"].ToDouble();
                    }

                    if (dataReader["TaskName"] != DBNull.Value)
                    {
                        log.TaskName = dataReader["TaskName"].ToString();
                    }
                    lstLogs.Add(log);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "TransmissionHistoryService", "ReadData", ex);
                // One failing row discards the whole result: the list built so far is dropped and
                // null is returned.
                return null;
            }
            finally
            {
                ///数据库连接使用完后要释放掉
                dataReader.Close();
            }

            return lstLogs;

        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="state"></param>
        /// <param name="transferedPercent"></param>
        /// <returns></returns>
        public bool UpdateRecord(string taskId, string state, double transferedPercent)
        {
            try
            {
                // Sets both the state and the progress percent of the rows with this TaskId. The
                // overload below changes only the state.
                string strSql = string.Format("update LessonRecorder set State='{0}',TransferedPercent='{1}' where TaskId='{2}'"
                    , EscapeSql(state), transferedPercent, EscapeSql(taskId));
                return AccessDBHelper.Instance.ExecuteCommand(strSql, TransmissionHistoryService.ConnString);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "TransmissionHistoryService", "UpdateRecord", ex);
                return false;
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool UpdateRecord(string taskId, string state)
        {
            try
            {
                string strSql = string.Format("update LessonRecorder set State='{0}' where TaskId='{1}'"
                    , EscapeSql(state), EscapeSql(taskId));
                return AccessDBHelper.Instance.ExecuteCommand(strSql, TransmissionHistoryService.ConnString);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "TransmissionHistoryService", "UpdateRecord", ex);
                return false;
            }
        }

        /// <summary>
        /// 写入或更新数据
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="bucketName"></param>
        /// <param name="objectKey"></param>
        /// <param name="localFileName"></param>
        /// <param name="state"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool AddOrUpdateRecord(string taskId, string bucketName, string objectKey, string localFileName, string state, string userId, string taskName)
        {
            // Looks up the TaskId first to choose between update and insert. This select sits
            // outside the try, so an exception from it reaches the caller instead of being logged.
            var selectSql = string.Format("select * from LessonRecorder where TaskId='{0}'", EscapeSql(taskId));

            var dataReader = AccessDBHelper.Instance.ExecuteReader(selectSql, ConnString);
            if (dataReader == null)
            {
                return false;
            }

            bool rtn;
            try
            {
                // An existing row gets only its state updated, and the bucket, key, file name,
                // user and task name passed in are ignored. The return inside the try still runs
                // the finally, so the reader is closed.
                if (dataReader.HasRows)
                {
                    ///更新数据
                    return UpdateRecord(taskId, state);

                }
                ///写入数据
                var strSql = string.Format("insert into LessonRecorder(TaskId,BucketName,ObjectKey,LocalFileName,State,UserId,TransferedPercent,TaskName) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')"
                                            , EscapeSql(taskId), EscapeSql(bucketName), EscapeSql(objectKey), EscapeSql(localFileName), EscapeSql(state), EscapeSql(userId), 0, EscapeSql(taskName));
                // The insert writes TransferedPercent as 0, so a new record starts with no
                // progress.
                rtn = AccessDBHelper.Instance.ExecuteCommand(strSql, ConnString);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "TransmissionHistoryService", "AddOrUpdateRecord", ex);
                rtn = false;
            }
            finally
            {
                ///数据库连接使用完后要释放掉
                dataReader.Close();
            }
            return rtn;

        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool DeleteRecord(string taskId)
        {
            try
            {
                string strSql = string.Format("delete from LessonRecorder where TaskId='{0}'"
                    , EscapeSql(taskId));
                // Removes every row with this TaskId.
                return AccessDBHelper.Instance.ExecuteCommand(strSql, TransmissionHistoryService.ConnString);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "TransmissionHistoryService", "DeleteRecord", ex);
                return false;
            }
        }
    }
}
