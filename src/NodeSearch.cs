/// <summary>
/// Pairs an id with either an integer score F or a float score Fv. Ordering uses only F, so nodes
/// built with the float constructor all compare equal at zero.
/// </summary>
public class NodeSearch : System.IComparable<NodeSearch>
{

    private int id;
    public int F;
    public float Fv;

    public NodeSearch(int i, int f)
    {
        this.id = i;
        this.F = f;
    }

    public NodeSearch(int i, float f)
    {
        this.id = i;
        this.Fv = f;
    }

    public int ID
    {
        get
        {
            return id;
        }
        private set
        {
            id = value;
        }
    }

    public int CompareTo(NodeSearch b)
    {
        return F.CompareTo(b.F);
    }

}
