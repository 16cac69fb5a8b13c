/*
 * Owns a single IDisposable, disposes it along with itself, returns it through op_MemberSelection,
 * and reports through op_Implicit whether it is non-null.
 */
using System;

public class using_ptr<_Type> : IDisposable where _Type : IDisposable
{
    private _Type t;

    public using_ptr(_Type t)
    {
        this.t = t;
    }

    private void DisposeTarget()
    {
        // When _Type is a value type this test is always true.
        if (t != null)
        {
            t.Dispose();
        }
    }

    public bool op_Implicit()
    {
        return t != null;
    }

    public _Type op_MemberSelection()
    {
        return t;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            DisposeTarget();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
