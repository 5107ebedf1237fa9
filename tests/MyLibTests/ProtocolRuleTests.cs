/*
 * Checks three parsing and device helpers against fixed inputs, with no network and no UDP modules
 * involved. A single theory runs the same reply-parsing rule on three classes. Further tests check
 * spreadsheet round-tripping, the serial baud-rate list, the result of opening a missing port and
 * the callback parsing of CANComm.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MyLib2018;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyLibTests
{
    public class ProtocolRuleTests
    {
        const string Reply = "<11:22:33:44:55:66>,<00:00:00:00:00:00>,+NAME:设备1\r\n";
        const string NoPlus = "<11:22:33:44:55:66>,<00:00:00:00:00:00>,NAME:设备1\r\n";
        const string NoCr = "<11:22:33:44:55:66>,<00:00:00:00:00:00>,+NAME:设备1";

        /// <summary>
        /// Each row holds a delegate to one class's static GetStringVal, so the theory runs once
        /// per class.
        /// </summary>
        public static IEnumerable<object[]> Parsers()
        {
            yield return new object[] { new Func<string, string>(CIxOxCfg.GetStringVal) };
            yield return new object[] { new Func<string, string>(CTCP232.GetStringVal) };
            yield return new object[] { new Func<string, string>(CNetMomitor.GetStringVal) };
        }

        [Theory]
        [MemberData(nameof(Parsers))]
        public void GetStringVal_TakesValueBetweenColonAndCr_ElseEmpty(Func<string, string> getStringVal)
        {
            // Only the full reply, with both the plus sign and the trailing CR, yields the name;
            // dropping either gives an empty string, not null.
            Assert.Equal("设备1", getStringVal(Reply));
            Assert.Equal("", getStringVal(NoPlus));
            Assert.Equal("", getStringVal(NoCr));
        }

        [Fact]
        public void Excel_HeaderAndRowsReadBack_MissingFileIsNull()
        {
            // A fresh GUID-named folder keeps runs from sharing files, and the finally block
            // removes it with everything in it.
            string dir = Path.Combine(Path.GetTempPath(), "mylibtests-" + Guid.NewGuid().ToString("N"));
            CExcelControl.CreateDir(dir);
            try
            {
                var excel = new CExcelControl(dir, new List<string> { "序号", "分区", "IP" }, "DevData.xls");
                var row = new List<string> { "1", "一区", "127.0.0.2" };
                excel.DataWrite(row);
                // Reusing the list after the first write lets the check on row 0 show that
                // DataWrite keeps the values it was given, not the list.
                row.Clear();
                row.AddRange(new[] { "2", "二区", "127.0.0.3" });
                excel.DataWrite(row);
                string path = Path.Combine(dir, "out.xls");
                excel.Write2File(path);

                // With true, the first sheet row is expected to supply the column names, leaving
                // the two written rows as data.
                var dt = new CExcelControl(path).ExcelToDataTable("Sheet1", true);
                Assert.Equal(new[] { "序号", "分区", "IP" }, new[] { dt.Columns[0].ColumnName, dt.Columns[1].ColumnName, dt.Columns[2].ColumnName });
                Assert.Equal(2, dt.Rows.Count);
                Assert.Equal("一区", dt.Rows[0][1]);
                Assert.Equal("127.0.0.3", dt.Rows[1][2]);

                // Reading a file that does not exist returns null rather than throwing.
                Assert.Null(new CExcelControl(Path.Combine(dir, "none.xls")).ExcelToDataTable("Sheet1", true));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CanComm_FillBaudRate_Lists1200To512000AndSelects9600()
        {
            var can = new CANComm();
            using (var cmb = new ComboBox())
            {
                // The combo box receives 16 entries from 1200 up to 512000 and has 9600 selected.
                can.FillBaudRate(cmb);
                Assert.Equal(16, cmb.Items.Count);
                Assert.Equal("1200", cmb.Items[0]);
                Assert.Equal("512000", cmb.Items[cmb.Items.Count - 1]);
                Assert.Equal("9600", cmb.Text);
            }
        }

        [Fact]
        public void CanComm_SetSerialPortParam_MissingPortGives9()
        {
            var can = new CANComm();
            // Opening a path that names no port returns 9, and the port stays closed.
            Assert.Equal(9, can.SetSerialPortParam("/tmp/mylibtests-no-such-port", 9600, 0, 0, 0));
            Assert.False(can.sPort.IsOpen);
        }

        [Fact]
        public void CanComm_GetParam_HandsOnTextBetweenColonAndCr()
        {
            string got = null;
            // Only the text between the colon and the first CR reaches the callback, so the
            // trailing OK is ignored.
            new CANComm().GetParam("+X:abc\r\nOK", v => got = v);
            Assert.Equal("abc", got);
        }
    }
}
