using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CustomPrint;
using UnityEngine;
using Xunit;

namespace Dordaria.Tests
{
    // Q reads the file LogSetting in the working folder once and caches it; each test writes the file and drops the cache.
    [Collection("LogSetting")]
    public class LoggingTests
    {
        /// <summary>
        /// The cleared field makes Q read the file again on its next use.
        /// </summary>
        static void Fresh(string setting)
        {
            File.WriteAllText("LogSetting", setting);
            typeof(Q).GetField("dict", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void PrintShowsListedCategoriesOnly()
        {
            // Only Battle and AI are listed, so Network messages are dropped.
            Fresh("Battle AI");
            var seen = new List<string>();
            Application.LogCallback log = (condition, stack, type) => seen.Add(condition);
            Application.logMessageReceived += log;
            try
            {
                Q.print("shown", Q.PrintType.AI);
                Q.print("dropped", Q.PrintType.Network);
            }
            finally { Application.logMessageReceived -= log; }
            Assert.Contains("shown", seen);
            Assert.DoesNotContain("dropped", seen);
        }

        [Fact]
        public void WriteSettingSavesWhatAFreshReadGets()
        {
            Fresh("Net Error _战斗信息显示于场内注释");
            // Warning is added to the cache, saved, and the cache is dropped again, so Q.Dict
            // below reads the file back: the three listed categories in their order, then Warning.
            Q.Dict.Add(Q.WARN);
            Q.WriteSetting();
            typeof(Q).GetField("dict", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.Equal(new[] { Q.PrintType.Net, Q.PrintType.Error, Q.PrintType._战斗信息显示于场内注释, Q.PrintType.Warning }, Q.Dict);
        }

        [Fact]
        public void UnknownTokenGivesEveryCategory()
        {
            Fresh("Battle NoSuchCategory");
            // One unknown token makes the whole setting fall back to every PrintType value, in the
            // enum's order, though Battle is valid.
            Assert.Equal((Q.PrintType[])System.Enum.GetValues(typeof(Q.PrintType)), Q.Dict);
        }
    }
}
