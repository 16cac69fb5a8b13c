/*
 * An immutable pair of strings, set once by the constructor and read through First and Second;
 * either may be null.
 */
using System;

sealed class StringPair
{
    private string m_first = null;
    private string m_second = null;

    public StringPair(String first, String second)
    {
        m_first = first;
        m_second = second;
    }

    public string First
    {
        get
        {
            return m_first;
        }
    }

    public string Second
    {
        get
        {
            return m_second;
        }
    }
}
