/*
 * Asset holding an editable list of prompt strings, creatable from Unity's asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Monopoly/RandomCardScriptableObject")]
public class RandomCardScriptableObject : ScriptableObject
{
    public List<string> Prompts = new List<string>();
}
