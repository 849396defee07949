using UnityEngine;
using System.Collections.Generic;
using System.Text;
using File = System.IO.File;

namespace CustomPrint
{
  public static class Q
  {
    public enum PrintType { Battle, Test, Default, AI, Network, System };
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
            // Any token that fails Enum.Parse, including the empty token an empty file gives,
            // throws and replaces the whole list with every category.
            foreach (var i in b.Split(' '))
              dict.Add((PrintType)System.Enum.Parse(typeof(PrintType), i));
          }
          catch
          {dict = new List<PrintType>() {PrintType.Default,
                   PrintType.Battle, PrintType.Test, PrintType.AI,
                   PrintType.Network, PrintType.System};
          }
           
        }
        // The list is loaded once and cached, so later file edits need a restart to take effect.
        return dict;    
      }
    }
    public static void WriteSetting()
    {
      string b = "";
      foreach (var i in Dict)
        b+= i.ToString()+" ";
      // Drops the trailing space so a save can be read back by the split above.
      if (b.Length > 0)
        b = b.Remove(b.Length - 1);
      File.WriteAllText("LogSetting", b, Encoding.UTF8);
    }

    public static void print(object s, PrintType type = PrintType.Default)
    {
      if(Dict.Contains(type))
        Debug.Log(s);
    }
  }
}
