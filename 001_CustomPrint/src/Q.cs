/*
 * Filters Unity console logging by category: the set of enabled categories is read once, lazily,
 * from a space-separated "LogSetting" file, print logs only categories in that set, and
 * WriteSetting saves the set back in the same format.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using File = System.IO.File;

namespace CustomPrint
{
  public static class Q
  {
    public enum PrintType { Battle, Test, Default, AI, Network, System,
      Error, Warning, Good, error, normal, Net, log, BL, Alrera, load, Debug, Warn, ERROR, Cache, debug,
      Critical, warning, information, Cyan, mark, highlight, Info, ok, blue, Log, yellow, success, start,
      red, VERTICAL, Program, JsonItemNode, JsonGetMember, CsharpOutput, Core,
      _活动显示于场内默认打卡, _战斗信息显示于场内注释, _警告与错误信息显示于场内注释 };
    public const PrintType ERR = PrintType.Error, WARN = PrintType.Warning;
    static List<PrintType> dict;
    public static List<PrintType> Dict
    {
      get
      {
        if (dict == null)
        {
          try
          {
            dict = new List<PrintType>();
            string b = File.ReadAllText("LogSetting", Encoding.UTF8);
            // Any token that does not exactly match a member name, including an empty token from
            // doubled spaces, throws, and the catch then enables every category.
            foreach (var i in b.Split(' '))
              dict.Add((PrintType)System.Enum.Parse(typeof(PrintType), i));
          }
          catch
          {dict = new List<PrintType>((PrintType[])System.Enum.GetValues(typeof(PrintType)));
          }
           
        }
        return dict;    
      }
    }
    public static void WriteSetting()
    {
      string b = "";
      foreach (var i in Dict)
        b+= i.ToString()+" ";
      // Dropping the trailing space keeps Split from producing an empty final token on the next
      // load.
      if (b.Length > 0)
        b = b.Remove(b.Length - 1);
      File.WriteAllText("LogSetting", b, Encoding.UTF8);
    }

    public static void print(object s, PrintType type = PrintType.Default)
    {
      // The file is read only on the first access, so later edits to it are ignored.
      if(Dict.Contains(type))
        Debug.Log(s);
    }
  }
}
