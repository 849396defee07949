// Stand-in for Fungus' Fungus.Flowchart (the package is not on this machine). A flowchart's blocks are scene
// data: whoever builds the scene registers each block as an action under its name, and the message that starts
// it if any. Variables are kept by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour
    {
        readonly Dictionary<string, Action> blocks = new Dictionary<string, Action>();
        readonly Dictionary<string, List<string>> messages = new Dictionary<string, List<string>>();
        readonly Dictionary<string, bool> booleans = new Dictionary<string, bool>();

        // For the scene builder: a block by name, started by ExecuteBlock(name) or by SendFungusMessage(message).
        public void AddBlock(string name, Action run, string message = null)
        {
            blocks[name] = run;
            if (message == null) return;
            if (!messages.TryGetValue(message, out var names)) messages[message] = names = new List<string>();
            names.Add(name);
        }

        public bool ExecuteBlock(string blockName)
        {
            if (!blocks.TryGetValue(blockName, out var run))
            {
                Debug.LogError("Block " + blockName + " does not exist");
                return false;
            }
            run();
            return true;
        }

        public void SendFungusMessage(string messageName)
        {
            if (messages.TryGetValue(messageName, out var names))
                foreach (var name in names.ToArray()) ExecuteBlock(name);
        }

        public void SetBooleanVariable(string key, bool value) => booleans[key] = value;

        // For the blocks: the value set, false when never set.
        public bool GetBooleanVariable(string key) => booleans.TryGetValue(key, out var v) && v;
    }
}
