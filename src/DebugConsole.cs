/*
 * Singleton that holds a list of command strings and a label; only ClearAll has a body, and it
 * empties both the list and the label text.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugConsole : Singleton<DebugConsole>
{

    [SerializeField]
    private UILabel labelCommand;
    private List<string> commandList = new List<string>();

    public void AddedCommand(string command)
    {
    }

    private void UpdateLabel(string text)
    {
    }

    public void ClearAll()
    {
        commandList.Clear();
        labelCommand.text = string.Empty;
    }
}
