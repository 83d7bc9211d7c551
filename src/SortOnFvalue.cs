/*
 * Orders NodeSearch nodes by ascending integer F, the same order as NodeSearch.CompareTo; Fv is
 * ignored.
 */
using System.Collections.Generic;

public class SortOnFvalue : IComparer<NodeSearch>
{
    public int Compare(NodeSearch a, NodeSearch b)
    {
        if (a.F > b.F)
        {
            return 1;
        }
        else if (a.F < b.F)
        {
            return -1;
        }
        return 0;
    }
}
