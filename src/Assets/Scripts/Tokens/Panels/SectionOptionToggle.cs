/*
 * Holds the Lua variable name that a section option toggle writes.
 */
using UnityEngine;

public class SectionOptionToggle : MonoBehaviour
{
    public string variableName;
}
