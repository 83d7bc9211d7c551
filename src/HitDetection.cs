/*
 * Wraps Unity ray and sphere casts so their results come back as pooled HitInfo records inside a
 * pooled HitList, sorted by distance if asked. HitInfo copies a RaycastHit, resolves its HitZone,
 * and looks up its owning transform lazily. HitList is an array-backed list with fixed sorting
 * networks for 2 to 6 entries and an iterative quicksort for other counts. HitDetection hands out
 * hits from a growing pool that only Reset rewinds, and lists from a ring of 64. A returned list
 * and its hits therefore stay valid only until Reset runs or the ring comes back to that list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A single hit record reused from the pool; Set and Reset overwrite it in place, so references
/// must not be kept past HitDetection.Reset.
/// </summary>
public sealed class HitInfo
{
    public Collider collider;
    public float distance;
    public HitZone hitZone;
    public Vector3 normal;
    public Vector3 point;
    public Vector2 textureCoord;
    /// <summary>
    /// Filled lazily by the transform property; Reset clears it so the next use looks it up again.
    /// </summary>
    Transform transform_cached;

    public void Reset()
    {
        collider = null;
        transform_cached = null;
        hitZone = null;
    }

    public void Set(HitInfo src)
    {
        point = src.point;
        normal = src.normal;
        distance = src.distance;
        collider = src.collider;
        transform_cached = src.transform_cached;
        textureCoord = src.textureCoord;
        hitZone = src.hitZone;
    }

    public void Set(RaycastHit src)
    {
        point = src.point;
        normal = src.normal;
        distance = src.distance;
        collider = src.collider;
        // GetComponent gives null when the collider carries no HitZone, which leaves hitZone null.
        hitZone = collider.GetComponent(typeof (HitZone)) as HitZone;

        // Unity fills RaycastHit.textureCoord only for mesh colliders; for other colliders the
        // field keeps its previous value.
        if (collider is MeshCollider)
        {
            textureCoord = src.textureCoord;
        }
    }

    public bool inTrigger => collider != null && collider.isTrigger;

    public PhysicMaterial physMaterial => collider.sharedMaterial;

    public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;

    public Transform transform
    {
        get
        {
            // A collider attached to a rigidbody resolves to the body's transform rather than the
            // collider's own.
            if (transform_cached == null && collider != null)
            {
                transform_cached = collider.attachedRigidbody == null
                    ? collider.transform
                    : collider.attachedRigidbody.transform;
            }

            return transform_cached;
        }
    }
}

public sealed class HitList
{
    /// <summary>
    /// Starting capacity. Add never grows the array, so Reserve must run before more entries can
    /// arrive.
    /// </summary>
    const int InitSize = 24;
    /// <summary>
    /// Extra slack added on every Reserve growth; SortMany also uses it as the range size below
    /// which it switches to insertion sort.
    /// </summary>
    const int ResizeReserve = 12;
    HitInfo[] m_Data = new HitInfo[InitSize];
    int m_Count;

    public void Add(HitInfo Hit)
    {
        // There is no capacity check here, so writing past the array throws; RayCast and
        // SphereCast call Reserve first for this reason.
        m_Data[m_Count++] = Hit;
    }

    public int Count => m_Count;

    public void Clear()
    {
        // Only the count is reset; old references stay in the array until they are overwritten.
        m_Count = 0;
    }

    ~HitList()
    {
        m_Data = null;
    }

    public bool IsSorted()
    {
        // Ascending by distance, with equal neighbours allowed; 0 or 1 entries count as sorted.
        for (int I = 1; I < m_Count; I++)
        {
            if (m_Data[(I - 1)].distance > m_Data[I].distance)
            {
                return false;
            }
        }

        return true;
    }

    public HitInfo this[int Index]
    {
        get
        {
            // Blocks reads of stale slots between Count and the array length; negative indexes are
            // left to the array's own check.
            if (Index >= m_Count)
            {
                throw new IndexOutOfRangeException();
            }

            return m_Data[Index];
        }
    }

    public void Reserve(int Num)
    {
        // Example: with 20 entries, Num 10 and the initial 24 slots, min is 30 > 24, so the array
        // grows to 42.
        int min = m_Count + Num;

        if (min > m_Data.Length)
        {
            Array.Resize(ref m_Data, (min + ResizeReserve));
        }
    }

    public void Sort()
    {
        HitInfo T;

        // Counts 2 to 6 use fixed compare-and-swap sequences on local variables and write back
        // once. Every other count, including 0 and 1, goes to SortMany.
        switch (m_Count)
        {
            case 2:
                {
                    HitInfo A = m_Data[0];
                    HitInfo B = m_Data[1];

                    if (A.distance > B.distance)
                    {
                        m_Data[0] = B;
                        m_Data[1] = A;
                    }

                    return;
                }
            // Example: distances 3,1,2 become 1,3,2 after the first compare, stay so after the
            // second, and become 1,2,3 after the last.
            case 3:
                {
                    HitInfo A = m_Data[0];
                    HitInfo B = m_Data[1];
                    HitInfo C = m_Data[2];

                    if (A.distance > B.distance)
                    {
                        T = A;
                        A = B;
                        B = T;
                    }

                    if (A.distance > C.distance)
                    {
                        T = A;
                        A = C;
                        C = T;
                    }

                    if (B.distance > C.distance)
                    {
                        T = B;
                        B = C;
                        C = T;
                    }

                    m_Data[0] = A;
                    m_Data[1] = B;
                    m_Data[2] = C;
                    return;
                }
            // Orders the pairs A,B and C,D, then moves the overall minimum into A and the maximum
            // into D; the final compare orders the middle two.
            case 4:
                {
                    HitInfo A = m_Data[0];
                    HitInfo B = m_Data[1];
                    HitInfo C = m_Data[2];
                    HitInfo D = m_Data[3];

                    if (A.distance > B.distance)
                    {
                        T = A;
                        A = B;
                        B = T;
                    }

                    if (C.distance > D.distance)
                    {
                        T = C;
                        C = D;
                        D = T;
                    }

                    if (A.distance > C.distance)
                    {
                        T = A;
                        A = C;
                        C = T;
                    }

                    if (B.distance > D.distance)
                    {
                        T = B;
                        B = D;
                        D = T;
                    }

                    if (B.distance > C.distance)
                    {
                        T = B;
                        B = C;
                        C = T;
                    }

                    m_Data[0] = A;
                    m_Data[1] = B;
                    m_Data[2] = C;
                    m_Data[3] = D;
                    return;
                }
            // Nine fixed compare-and-swaps; after them A through E are ascending.
            case 5:
                {
                    HitInfo A = m_Data[0];
                    HitInfo B = m_Data[1];
                    HitInfo C = m_Data[2];
                    HitInfo D = m_Data[3];
                    HitInfo E = m_Data[4];

                    if (A.distance > B.distance)
                    {
                        T = A;
                        A = B;
                        B = T;
                    }

                    if (D.distance > E.distance)
                    {
                        T = D;
                        D = E;
                        E = T;
                    }

                    if (C.distance > E.distance)
                    {
                        T = C;
                        C = E;
                        E = T;
                    }

                    if (C.distance > D.distance)
                    {
                        T = C;
                        C = D;
                        D = T;
                    }

                    if (B.distance > E.distance)
                    {
                        T = B;
                        B = E;
                        E = T;
                    }

                    if (A.distance > D.distance)
                    {
                        T = A;
                        A = D;
                        D = T;
                    }

                    if (A.distance > C.distance)
                    {
                        T = A;
                        A = C;
                        C = T;
                    }

                    if (B.distance > D.distance)
                    {
                        T = B;
                        B = D;
                        D = T;
                    }

                    if (B.distance > C.distance)
                    {
                        T = B;
                        B = C;
                        C = T;
                    }

                    m_Data[0] = A;
                    m_Data[1] = B;
                    m_Data[2] = C;
                    m_Data[3] = D;
                    m_Data[4] = E;
                    return;
                }
            // Sorts A,B,C and D,E,F as two triples, then merges them with six more
            // compare-and-swaps.
            case 6:
                {
                    HitInfo A = m_Data[0];
                    HitInfo B = m_Data[1];
                    HitInfo C = m_Data[2];
                    HitInfo D = m_Data[3];
                    HitInfo E = m_Data[4];
                    HitInfo F = m_Data[5];

                    if (A.distance > B.distance)
                    {
                        T = A;
                        A = B;
                        B = T;
                    }

                    if (A.distance > C.distance)
                    {
                        T = A;
                        A = C;
                        C = T;
                    }

                    if (B.distance > C.distance)
                    {
                        T = B;
                        B = C;
                        C = T;
                    }

                    if (E.distance > F.distance)
                    {
                        T = E;
                        E = F;
                        F = T;
                    }

                    if (D.distance > F.distance)
                    {
                        T = D;
                        D = F;
                        F = T;
                    }

                    if (D.distance > E.distance)
                    {
                        T = D;
                        D = E;
                        E = T;
                    }

                    if (A.distance > D.distance)
                    {
                        T = A;
                        A = D;
                        D = T;
                    }

                    if (B.distance > E.distance)
                    {
                        T = B;
                        B = E;
                        E = T;
                    }

                    if (C.distance > F.distance)
                    {
                        T = C;
                        C = F;
                        F = T;
                    }

                    if (C.distance > E.distance)
                    {
                        T = C;
                        C = E;
                        E = T;
                    }

                    if (B.distance > D.distance)
                    {
                        T = B;
                        B = D;
                        D = T;
                    }

                    if (C.distance > D.distance)
                    {
                        T = C;
                        C = D;
                        D = T;
                    }

                    m_Data[0] = A;
                    m_Data[1] = B;
                    m_Data[2] = C;
                    m_Data[3] = D;
                    m_Data[4] = E;
                    m_Data[5] = F;
                    return;
                }
        }

        SortMany();
    }

    /// <summary>
    /// Shared by every HitList as (Min, Max) pairs; 40 ints hold 20 pending ranges.
    /// </summary>
    static int[] m_SortStack = new int[40];
    static int m_SortStackIndex;

    void SortMany()
    {
        int Min;
        int Max;
        HitInfo T;
        float PivotDist;

        // Starts with the whole range; each pass pops Max before Min, the reverse of the push
        // order.
        m_SortStack[0] = 0;
        m_SortStack[1] = (m_Count - 1);
        m_SortStackIndex = 2;

        while (m_SortStackIndex > 0)
        {
            Max = m_SortStack[--m_SortStackIndex];
            Min = m_SortStack[--m_SortStackIndex];

            int N = (Max - Min + 1);

            // Ranges shorter than 12 are insertion-sorted: each element shifts left past earlier
            // entries with a larger distance.
            if (N < ResizeReserve)
            {
                int Next;

                for (int I = Min; I < Max;)
                {
                    Next = I++;
                    T = m_Data[I];
                    PivotDist = T.distance;

                    for (; (Next >= Min && PivotDist < m_Data[Next].distance); Next--)
                    {
                        m_Data[(Next + 1)] = m_Data[Next];
                    }

                    m_Data[(Next + 1)] = T;
                }

                continue;
            }

            // Median of three: after these swaps the Min, middle and Max entries are in order, so
            // the middle one is used as the pivot.
            int PivotIndex = ((Min + Max) / 2);

            if (m_Data[Min].distance > m_Data[PivotIndex].distance)
            {
                T = m_Data[Min];
                m_Data[Min] = m_Data[PivotIndex];
                m_Data[PivotIndex] = T;
            }

            if (m_Data[Min].distance > m_Data[Max].distance)
            {
                T = m_Data[Min];
                m_Data[Min] = m_Data[Max];
                m_Data[Max] = T;
            }

            if (m_Data[PivotIndex].distance > m_Data[Max].distance)
            {
                T = m_Data[PivotIndex];
                m_Data[PivotIndex] = m_Data[Max];
                m_Data[Max] = T;
            }

            int View = Min;
            int Search = Max;
            PivotDist = m_Data[PivotIndex].distance;

            // View scans up past entries at or below the pivot distance, and Search scans down
            // past entries above it. Each out-of-place pair is swapped, and PivotIndex follows the
            // pivot if a swap moved it.
            while (true)
            {
                do
                {
                    View++;
                } while (View < Max && m_Data[View].distance <= PivotDist);

                do
                {
                    Search--;
                } while (Search > PivotIndex && m_Data[Search].distance > PivotDist);

                if (Search < View)
                {
                    break;
                }

                T = m_Data[View];
                m_Data[View] = m_Data[Search];
                m_Data[Search] = T;

                if (PivotIndex == Search)
                {
                    PivotIndex = View;
                }
            }

            Search++;

            // Trims entries equal to the pivot distance from the top of the left range, so they
            // are not sorted again.
            do
            {
                Search--;
            } while (Search > Min && m_Data[Search].distance == PivotDist);

            // Only ranges of at least two entries are pushed for further sorting.
            if (Search > Min)
            {
                m_SortStack[m_SortStackIndex++] = Min;
                m_SortStack[m_SortStackIndex++] = Search;
            }

            if (View < Max)
            {
                m_SortStack[m_SortStackIndex++] = View;
                m_SortStack[m_SortStackIndex++] = Max;
            }
        }
    }
}

public static class HitDetection
{
    /// <summary>
    /// Same value as Unity's Physics.DefaultRaycastLayers: every layer except Ignore Raycast.
    /// </summary>
    const int DEFAULT_LAYERS = -5;
    const int HPOOL_INIT_SIZE = 256;
    const int RPOOL_SIZE = 64;

    static CastDesc m_Cast;
    static List<HitInfo> m_HPool;
    static int m_HPoolIndex;
    static HitList[] m_RPool;
    static int m_RPoolIndex;

    static HitDetection()
    {
        m_Cast = new CastDesc();

        m_RPool = new HitList[RPOOL_SIZE];
        m_RPoolIndex = 0;

        for (int I = 0; I < RPOOL_SIZE; I++)
        {
            m_RPool[I] = new HitList();
        }

        m_HPool = new List<HitInfo>(HPOOL_INIT_SIZE);
        m_HPoolIndex = 0;

        for (int I = 0; I < HPOOL_INIT_SIZE; I++)
        {
            m_HPool.Add(new HitInfo());
        }
    }

    static HitInfo GetPooledHit()
    {
        // When every pooled hit is in use, the pool grows by 32. It never shrinks, and hits stay
        // reserved until Reset rewinds the index.
        if (m_HPoolIndex == m_HPool.Count)
        {
            int Num = 32;

            while (Num-- > 0)
            {
                m_HPool.Add(new HitInfo());
            }
        }

        return m_HPool[m_HPoolIndex++];
    }

    static HitList GetPooledHitsList()
    {
        // Wraps around instead of growing, so the 65th list handed out since the last Reset is the
        // first one again, cleared.
        if (m_RPoolIndex == m_RPool.Length)
        {
            m_RPoolIndex = 0;
        }

        var Ret = m_RPool[m_RPoolIndex++];

        Ret.Clear();

        return Ret;
    }

    public static HitList RayCast(Vector3 pos, Vector3 dir, float dist, bool sortResult, int layers = DEFAULT_LAYERS)
    {
        HitInfo Hit;
        var Result = GetPooledHitsList();

        // RaycastAll returns hits in no guaranteed order, hence the optional Sort.
        var Hits = Physics.RaycastAll(pos, dir, dist, layers);

        // Reserve must come before Add, because HitList.Add does not grow its array.
        Result.Reserve(Hits.Length);

        for (int I = 0; I < Hits.Length; I++)
        {
            Hit = GetPooledHit();
            Hit.Set(Hits[I]);

            Result.Add(Hit);
        }

        if (sortResult == true && Result.Count > 1)
        {
            Result.Sort();
        }

        return Result;
    }

    public static bool RayCastCheck(Vector3 pos, Vector3 dir, float dist, int layers = DEFAULT_LAYERS, bool ignoreTriggers = true)
    {
        // Returns true as soon as any hit collider is not a trigger; without ignoreTriggers, a
        // single Raycast decides.
        if (ignoreTriggers)
        {
            var Hits = Physics.RaycastAll(pos, dir, dist, layers);
            for (int I = 0; I < Hits.Length; I++)
            {
                if (Hits[I].collider.isTrigger == false)
                {
                    return true;
                }
            }
        }
        else
        {
            if (Physics.Raycast(pos, dir, dist, layers) == true)
            {
                return true;
            }
        }

        return false;
    }

    public static void Reset(bool endOfFrame = false)
    {
        // Clears every hit handed out since the last Reset, newest first, and rewinds both pools;
        // any result obtained earlier must not be used after this.
        while (m_HPoolIndex > 0)
        {
            m_HPool[--m_HPoolIndex].Reset();
        }

        m_RPoolIndex = 0;
    }

    public static HitList SphereCast(Vector3 pos, Vector3 dir, float radius, float dist, bool sortResult, int layers = DEFAULT_LAYERS)
    {
        HitInfo Hit;
        var Result = GetPooledHitsList();

        var Hits = Physics.SphereCastAll(pos, radius, dir, dist, layers);

        Result.Reserve(Hits.Length);

        for (int I = 0; I < Hits.Length; I++)
        {
            Hit = GetPooledHit();
            Hit.Set(Hits[I]);

            Result.Add(Hit);
        }

        if (sortResult == true && Result.Count > 1)
        {
            Result.Sort();
        }

        return Result;
    }

    public static bool SphereCastCheck(Vector3 pos, Vector3 dir, float radius, float dist, int layers = DEFAULT_LAYERS)
    {
        if (Physics.SphereCast(new Ray(pos, dir), radius, dist, layers))
        {
            return true;
        }

        return false;
    }
}
