/*
 * Tests how the window parses init tables and merges the board's table with a suite's table,
 * calling its "parse_list" and "merge" members by name. Parse passes a table string to parse_list,
 * which returns an empty string on success and hands back the list through the first slot of the
 * argument array. Each merge test stores the board's current list as "oldList" before calling
 * merge, so that Set must come first. The last test checks the exact error text parse_list returns
 * for each kind of malformed table.
 */
using System.Collections.Generic;
using ConfigHelperLib;
using Xunit;

namespace Upgrader.Tests
{
    public class InitTableTests
    {
        static List<InitValue> Parse(Window w, string table)
        {
            // The null first slot acts as an out parameter reached through the argument array and
            // receives the parsed list; the third slot is the name that error messages quote.
            object[] args = { null, table, "test table" };
            Assert.Equal("", w.Call("parse_list", args));
            return (List<InitValue>)args[0];
        }

        [Fact]
        public void MergeKeepsBoardValuesUnlessForcedOrClobbered()
        {
            using (Window w = new Window())
            {
                // clobbered_board_only exists only on the board, and it is the one board entry
                // missing from the expected result.
                w.Set("oldList", Parse(w, "[{name:kept,value:1},{name:forced,value:2},{name:clobbered,value:3},\n" +
                    "{name:board_only,value:4},{name:clobbered_board_only,value:5}]"));
                List<InitValue> suite = Parse(w, "[\n{name:kept,value:10,unit:ms}  # the board's value stays\n" +
                    "{name:forced,value:20,force:true}\n{name:clobbered,value:30}\n{name:new,value:60}\n]");
                List<InitValue> clobber = Parse(w, "[{name:clobbered},{name:clobbered_board_only}]");

                string n = System.Environment.NewLine;
                // Each setting in the expected table follows a traced rule: kept keeps board value
                // 1 but gains the suite's unit:ms; forced takes the suite's 20 because of
                // force:true; clobbered takes 30 because the clobber list names it; new comes from
                // the suite; board_only is appended after the suite entries; clobbered_board_only
                // is dropped. The "#" remark does not survive, and each entry sits on its own
                // Environment.NewLine line.
                Assert.Equal("[" + n + "{name:kept,value:1,unit:ms}" + n + "{name:forced,value:20,force:true}" + n +
                    "{name:clobbered,value:30}" + n + "{name:new,value:60}" + n + "{name:board_only,value:4}" + n + "]" + n,
                    w.Call("merge", suite, clobber));
            }
        }

        [Fact]
        public void ClobberEntryContradictingTheSuiteStopsTheMerge()
        {
            using (Window w = new Window())
            {
                w.Set("oldList", Parse(w, "[{name:forced,value:2}]"));
                // A clobber entry that gives forced the value 99, against the suite's forced 20,
                // makes merge return null instead of a table and put the reason in upgrade_message
                // and the log.
                Assert.Null(w.Call("merge", Parse(w, "[{name:forced,value:20,force:true}]"), Parse(w, "[{name:forced,value:99}]")));
                Assert.Contains("contradicts", w.Get<string>("upgrade_message"));
                Assert.Contains("contradicts", w.Log);
            }
        }

        [Fact]
        public void ParseListReportsWhatIsWrongWithATable()
        {
            using (Window w = new Window())
            {
                object[] args = { null, "[{name:a,value:1 2}]", "init.txt" };
                Assert.Equal("Invalid space in setting <1 2> in init file init.txt.", w.Call("parse_list", args));
                args = new object[] { null, "{name:a,value:1}", "init.txt" };
                Assert.Equal("Init file init.txt not properly bracketed [].", w.Call("parse_list", args));
                args = new object[] { null, "[{name:a,value:1},{name:b,name:c}]", "init.txt" };
                // Entries are counted from 1, so the second entry is reported as number 2.
                Assert.Equal("In entry number 2 of init.txt:Key <name> is given twice.", w.Call("parse_list", args));
                args = new object[] { null, "[{name:a,value:}]", "init.txt" };
                Assert.Equal("In entry number 1 of init.txt:Field <value:> has no key or no value.", w.Call("parse_list", args));
            }
        }
    }
}
