/*
 * Declares JSON node kinds and text output modes; node kinds start at Array = 1, so 0 names no
 * member.
 */
using System;
using UnityEngine;
namespace SimpleJSON
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
