/*
 * Keeps categories in a list that stamps its own Parent onto each category passed to its Add,
 * AddRange, Insert, InsertRange or indexer setter. IsValid validates all of them in one pass.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dalreren.Sysanex.Common.Constants;

public class CategoryList : List<Category>
{
    /// <summary>
    /// Parent stays null here, so categories added later get a null Parent, which Category.IsValid
    /// reports.
    /// </summary>
    public CategoryList()
    {
    }

    public CategoryList([NotNull] BionicConstants parent)
    {
        Parent = parent;
    }
    
    public BionicConstants Parent { get; }
    
    /// <summary>
    /// A null argument, or anything that is neither a Category nor a sequence of them, raises
    /// ArgumentException before the list changes.
    /// </summary>
    void SetParent(object obj)
    {
        if (obj is Category c)
        {
            c.Parent = this.Parent;
            return;
        }

        if (obj is IEnumerable<Category> e)
        {
            foreach (var item in e)
            {
                item.Parent = Parent;
            }
        }
        else
        {
            throw new ArgumentException("Bad argument.  Was expecting Category");
        }
    }
    
    
    /// <summary>
    /// These methods hide the List methods rather than override them. Calls made through a
    /// List&lt;Category&gt; or an interface reference therefore skip the parent assignment.
    /// </summary>
    public new void Add(Category c)
    {   
        SetParent(c);
        base.Add(c);
    }

    /// <summary>
    /// The sequence is walked here and again by base.AddRange, so it must be enumerable more than
    /// once.
    /// </summary>
    public new void AddRange(IEnumerable<Category> cnsts)
    {
        SetParent(cnsts);
        base.AddRange(cnsts);
    }

    public new void Insert(int index, Category c)
    {
        SetParent(c);
        base.Insert(index, c);
    }

    public new void InsertRange(int index, IEnumerable<Category>cnsts)
    {
        SetParent(cnsts);
        base.InsertRange(index, cnsts);
    }

    public new Category this[int index]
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

    /// <summary>
    /// An empty list fails at once. Otherwise every category is checked without stopping at the
    /// first failure, so all errors reach the logger.
    /// </summary>
    internal bool IsValid(Action<string> errorLogger)
    {
        if (this.Count == 0)
        {
            errorLogger("Category list is empty!");
            return false;
        }
        bool retVal = true;
        foreach (var category in this)
        {
            if (!category.IsValid(errorLogger))
                retVal = false;
        }
        return retVal;
    }
}
