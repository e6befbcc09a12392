/*
 * Unity property attribute that holds an optional enum name, null when omitted.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public EnumFlagAttribute() {}
    public EnumFlagAttribute(string name) { enumName = name; }
    
    public readonly string enumName;
}
