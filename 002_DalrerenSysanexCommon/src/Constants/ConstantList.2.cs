/*
 * A list of constants that stamps its owning Category onto each Constant added through its own
 * Add, AddRange, Insert, InsertRange and indexer, so FullName and cross-references resolve. These
 * members hide rather than override List ones, so calls through a List<Constant> or IList
 * reference bypass them and leave Parent unset.
 */
using System.Collections;

namespace Dalreren.Sysanex.Common.Constants;

public class ConstantList : List<Constant>
{
    /// <summary>
    /// A list made this way has a null Parent, which it gives to every constant it receives.
    /// </summary>
    public ConstantList()
    { }

    public ConstantList(Category parent)
    {
        Parent = parent;
    }

    public Category? Parent { get; }

    /// <summary>
    /// Takes a single Constant or a sequence; anything else throws. A sequence is enumerated here
    /// and again by the base method, so it must yield the same items both times.
    /// </summary>
    private void SetParent(object? obj)
    {
        if (obj is Constant c)
        {
            c.Parent = Parent;
            return;
        }
        if (obj is IEnumerable<Constant> cs)
        {
            foreach (var item in cs)
            {
                item.Parent = Parent;
            }
            return;
        }
        throw new ArgumentException("Bad argument.  Was expecting Constant");
    }
    public new void Add(Constant c)
    {
        SetParent(c);
        base.Add(c);
    }
    public new void AddRange(IEnumerable<Constant> cnsts)
    {
        SetParent(cnsts);
        base.AddRange(cnsts);
    }
    public new void Insert(int index, Constant c)
    {
        SetParent(c);
        base.Insert(index, c);
    }
    public new void InsertRange(int index, IEnumerable<Constant> cnsts)
    {
        SetParent(cnsts);
        base.InsertRange(index, cnsts);
    }
    public new Constant this[int index]
    {
        get
        {
            return base[index];
        }
        set
        {
            base[index] = value;
            base[index].Parent = Parent;
        }
    }

    internal bool IsValid(Action<string> errorLogger)
    {
        var result = true;

        // An empty list fails at once; otherwise every constant is checked so all errors get
        // logged.
        if (Count == 0)
        {
            errorLogger("Constant list is empty!");
            return false;
        }

        foreach (var c in this)
        {
            if (!c.IsValid(errorLogger))
            {
                result = false;
            }
        }

        return result;
    }
}
