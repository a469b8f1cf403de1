/*
 * Checks how TransmissionHistoryService turns database rows into TransmissionLog objects by
 * calling its private ReadData through reflection, with a DataTable reader standing in for a query
 * result. All columns are strings, so the state is parsed from its enum name and the percent from
 * text. Null or unreadable values fall back to null, 0 or None, and a table missing the expected
 * columns gives null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using CyraVo.DataBase;
using CyraVo.Entity;
using TalmeRen.Utilities.Cloud.Enums;
using Xunit;

namespace TalmeRen.Tests.CyraVo
{
    public class TransmissionHistoryServiceTests
    {
        private static List<TransmissionLog> ReadData(DataTable table)
        {
            // ReadData is a non-public instance method, so it is invoked on the singleton Instance
            // with the table's DataTableReader as its one argument.
            return (List<TransmissionLog>)typeof(TransmissionHistoryService).GetMethod("ReadData", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(TransmissionHistoryService.Instance, new object[] { table.CreateDataReader() });
        }

        private static DataTable LessonRecorder()
        {
            var table = new DataTable();
            // Every column is typed as string, so ReadData has to parse the state and the percent
            // from text.
            foreach (var column in new[] { "TaskId", "BucketName", "ObjectKey", "LocalFileName", "State", "UserId", "TransferedPercent", "TaskName" })
                table.Columns.Add(column, typeof(string));
            return table;
        }

        // Each row becomes a log; the state is read back from its stored name, the percent from text.
        [Fact]
        public void ReadData_MapsEachRowAndItsStoredState()
        {
            var table = LessonRecorder();
            table.Rows.Add("t1", "brasator-cloud-sys", "rd/x/lesson.mp4", @"D:\Rec\lesson.mp4", "Finished", "42", "37.5", "口算");
            // Row with DBNull values: the strings come back null and the percent comes back 0.
            table.Rows.Add("t2", DBNull.Value, DBNull.Value, DBNull.Value, "Paused", "42", DBNull.Value, DBNull.Value);
            // A state name that matches no enum member falls back to ExecutionState.None.
            table.Rows.Add("t3", null, null, null, "not a state", null, "0", null);

            var logs = ReadData(table);

            Assert.Equal(3, logs.Count);
            Assert.Equal("brasator-cloud-sys", logs[0].BucketName);
            Assert.Equal("rd/x/lesson.mp4", logs[0].ObjectKey);
            Assert.Equal(@"D:\Rec\lesson.mp4", logs[0].LocalFileName);
            Assert.Equal(ExecutionState.Finished, logs[0].State);
            Assert.Equal("42", logs[0].UserId);
            Assert.Equal(37.5, logs[0].TransferedPercent);
            Assert.Equal("口算", logs[0].TaskName);
            Assert.Null(logs[1].BucketName);
            Assert.Equal(ExecutionState.Paused, logs[1].State);
            Assert.Equal(0, logs[1].TransferedPercent);
            Assert.Equal(ExecutionState.None, logs[2].State);
        }

        // A table without the columns the service reads gives no list at all.
        [Fact]
        public void ReadData_WithoutTheExpectedColumns_GivesNull()
        {
            var table = new DataTable();
            table.Columns.Add("TaskId", typeof(string));
            table.Rows.Add("t1");

            // Only TaskId is present, so ReadData returns null instead of a list.
            Assert.Null(ReadData(table));
        }
    }
}
