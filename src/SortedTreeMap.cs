/*
 * Keeps key-value pairs ordered by key in a red-black tree whose nodes carry parent links. Lookups
 * walk down from the root using the supplied IComparer or the keys' own IComparable. Add and
 * Remove relink nodes and then rebalance through FixAfterInsert or FixAfterDelete, which rotate
 * with RotateLeft and RotateRight. Enumeration starts at the smallest key or at the ceiling of a
 * given key, walks forward with Successor and yields values rather than keys.
 */
using System;
using System.Collections;

/// <summary>
/// упорядоченный словарь ключ-значение на красно-черном дереве
/// </summary>
public sealed class SortedTreeMap
{
    /// <summary>
    /// When this is null, keys are compared through IComparable, so every key must implement it or
    /// the cast in Compare throws.
    /// </summary>
    private IComparer comparer = null;
    private SortedTreeMap.Node root = null;
    private int count = 0;

    public SortedTreeMap()
    {
    }

    public SortedTreeMap(IComparer comparer)
    {
        this.comparer = comparer;
    }

    public int GetCount()
    {
        return count;
    }

    public bool ContainsKey(object key)
    {
        return FindNode(key) != null;
    }

    /// <summary>
    /// Returns null both for a missing key and for a key stored with a null value; ContainsKey
    /// tells the two apart.
    /// </summary>
    public object GetValue(object key)
    {
        SortedTreeMap.Node node = FindNode(key);
        return node == null ? null : node.Value;
    }

    public IComparer GetComparer()
    {
        return comparer;
    }

    public IEnumerator GetEnumerator()
    {
        return new SortedTreeMap.Enumerator(this);
    }

    /// <summary>
    /// Enumeration begins at the first key that is equal to or greater than key, in comparer order.
    /// </summary>
    public IEnumerator GetEnumeratorFrom(object key)
    {
        return new SortedTreeMap.Enumerator(this, key);
    }

    private SortedTreeMap.Node FindNode(object key)
    {
        SortedTreeMap.Node node = root;
        while (node != null)
        {
            int cmp = Compare(key, node.Key);
            if (cmp == 0) return node;
            node = cmp < 0 ? node.Left : node.Right;
        }
        return null;
    }

    /// <summary>
    /// узел с ключом, равным заданному, либо ближайший больший
    /// </summary>
    public SortedTreeMap.Node FindCeilingNode(object key)
    {
        // Example with keys 10, 20, 30 and root 20: key 25 goes right to 30, which has no left
        // child, so 30 is returned. Key 35 reaches 30, which has no right child, then climbs past
        // every parent it is a right child of and ends at null.
        SortedTreeMap.Node node = root;
        if (node == null) return null;
        while (true)
        {
            int cmp = Compare(key, node.Key);
            if (cmp == 0) return node;
            if (cmp < 0)
            {
                if (node.Left == null) return node;
                node = node.Left;
            }
            else
            {
                if (node.Right == null)
                {
                    // Nothing larger lies below this node, so the answer is the nearest ancestor
                    // reached from its left subtree, or null when key exceeds every key.
                    SortedTreeMap.Node parent = node.Parent;
                    SortedTreeMap.Node child = node;
                    while (parent != null && child == parent.Right)
                    {
                        child = parent;
                        parent = parent.Parent;
                    }
                    return parent;
                }
                node = node.Right;
            }
        }
    }

    /// <summary>
    /// Returns null on success. A key that compares equal to an existing one throws
    /// ApplicationFailure instead of replacing the value.
    /// </summary>
    public object Add(object key, object value)
    {
        SortedTreeMap.Node node = root;
        if (node == null)
        {
            count++;
            root = new SortedTreeMap.Node(key, value, null);
            return null;
        }
        while (true)
        {
            int cmp = Compare(key, node.Key);
            if (cmp == 0) throw new ApplicationFailure();
            if (cmp < 0)
            {
                if (node.Left == null)
                {
                    count++;
                    node.Left = new SortedTreeMap.Node(key, value, node);
                    // The new leaf is linked in before the fix-up runs, because FixAfterInsert
                    // navigates through Parent links and may rotate above it.
                    FixAfterInsert(node.Left);
                    return null;
                }
                node = node.Left;
            }
            else
            {
                if (node.Right == null)
                {
                    count++;
                    node.Right = new SortedTreeMap.Node(key, value, node);
                    FixAfterInsert(node.Right);
                    return null;
                }
                node = node.Right;
            }
        }
    }

    /// <summary>
    /// Returns the removed value, or null if the key is absent.
    /// </summary>
    public object Remove(object key)
    {
        SortedTreeMap.Node node = FindNode(key);
        if (node == null) return null;
        object value = node.Value;
        DeleteNode(node);
        return value;
    }

    public void Clear()
    {
        count = 0;
        root = null;
    }

    public SortedTreeMap.Node FirstNode()
    {
        SortedTreeMap.Node node = root;
        if (node != null)
        {
            while (node.Left != null) node = node.Left;
        }
        return node;
    }

    private int Compare(object a, object b)
    {
        return comparer == null ? ((IComparable)a).CompareTo(b) : comparer.Compare(a, b);
    }

    /// <summary>
    /// Null children count as black, so the fix-up code can test absent uncles and siblings
    /// directly. The helpers below likewise return null or do nothing for a null node.
    /// </summary>
    private static bool IsBlackOrNull(SortedTreeMap.Node node)
    {
        return node == null || node.IsBlack;
    }

    private static SortedTreeMap.Node ParentOf(SortedTreeMap.Node node)
    {
        return node == null ? null : node.Parent;
    }

    private static void SetColor(SortedTreeMap.Node node, bool isBlack)
    {
        if (node != null) node.IsBlack = isBlack;
    }

    private static SortedTreeMap.Node LeftOf(SortedTreeMap.Node node)
    {
        return node == null ? null : node.Left;
    }

    private static SortedTreeMap.Node RightOf(SortedTreeMap.Node node)
    {
        return node == null ? null : node.Right;
    }

    /// <summary>
    /// Lifts node's right child into node's place. Node becomes that child's left child and takes
    /// over its former left subtree, which keeps the in-order sequence. The root is updated when
    /// node had no parent.
    /// </summary>
    private void RotateLeft(SortedTreeMap.Node node)
    {
        SortedTreeMap.Node pivot = node.Right;
        node.Right = pivot.Left;
        if (pivot.Left != null) pivot.Left.Parent = node;
        pivot.Parent = node.Parent;
        if (node.Parent == null) root = pivot;
        else if (node.Parent.Left == node) node.Parent.Left = pivot;
        else node.Parent.Right = pivot;
        pivot.Left = node;
        node.Parent = pivot;
    }

    /// <summary>
    /// Mirror of RotateLeft: the left child moves up and node becomes its right child.
    /// </summary>
    private void RotateRight(SortedTreeMap.Node node)
    {
        SortedTreeMap.Node pivot = node.Left;
        node.Left = pivot.Right;
        if (pivot.Right != null) pivot.Right.Parent = node;
        pivot.Parent = node.Parent;
        if (node.Parent == null) root = pivot;
        else if (node.Parent.Right == node) node.Parent.Right = pivot;
        else node.Parent.Left = pivot;
        pivot.Right = node;
        node.Parent = pivot;
    }

    private void FixAfterInsert(SortedTreeMap.Node node)
    {
        // The inserted node starts red. The loop runs only while its parent is also red, the one
        // red-black rule an insert can break.
        node.IsBlack = false;
        while (node != null && node != root && !node.Parent.IsBlack)
        {
            SortedTreeMap.Node uncle;
            if (ParentOf(node) == LeftOf(ParentOf(ParentOf(node))))
            {
                uncle = RightOf(ParentOf(ParentOf(node)));
                // Red uncle: parent and uncle turn black and the grandparent turns red. This
                // pushes the conflict two levels up, so the loop continues from the grandparent.
                if (!IsBlackOrNull(uncle))
                {
                    SetColor(ParentOf(node), true);
                    SetColor(uncle, true);
                    SetColor(ParentOf(ParentOf(node)), false);
                    node = ParentOf(ParentOf(node));
                }
                else
                {
                    // Black uncle with node as an inner child: rotating at the parent turns this
                    // into the outer case. Recolouring and rotating at the grandparent then
                    // finishes the repair.
                    if (node == RightOf(ParentOf(node)))
                    {
                        node = ParentOf(node);
                        RotateLeft(node);
                    }
                    SetColor(ParentOf(node), true);
                    SetColor(ParentOf(ParentOf(node)), false);
                    if (ParentOf(ParentOf(node)) != null) RotateRight(ParentOf(ParentOf(node)));
                }
            }
            else
            {
                // Same cases with left and right exchanged, for a parent that is the grandparent's
                // right child.
                uncle = LeftOf(ParentOf(ParentOf(node)));
                if (!IsBlackOrNull(uncle))
                {
                    SetColor(ParentOf(node), true);
                    SetColor(uncle, true);
                    SetColor(ParentOf(ParentOf(node)), false);
                    node = ParentOf(ParentOf(node));
                }
                else
                {
                    if (node == LeftOf(ParentOf(node)))
                    {
                        node = ParentOf(node);
                        RotateRight(node);
                    }
                    SetColor(ParentOf(node), true);
                    SetColor(ParentOf(ParentOf(node)), false);
                    if (ParentOf(ParentOf(node)) != null) RotateLeft(ParentOf(ParentOf(node)));
                }
            }
        }
        // The colour flips may have turned the root red, so it is forced back to black.
        root.IsBlack = true;
    }

    /// <summary>
    /// In-order next node: the leftmost node of the right subtree, otherwise the first ancestor
    /// reached from a left child. Returns null after the largest key.
    /// </summary>
    private SortedTreeMap.Node Successor(SortedTreeMap.Node node)
    {
        if (node == null) return null;
        if (node.Right != null)
        {
            SortedTreeMap.Node next = node.Right;
            while (next.Left != null) next = next.Left;
            return next;
        }
        SortedTreeMap.Node parent = node.Parent;
        SortedTreeMap.Node child = node;
        while (parent != null && child == parent.Right)
        {
            child = parent;
            parent = parent.Parent;
        }
        return parent;
    }

    private void DeleteNode(SortedTreeMap.Node node)
    {
        count--;
        // With two children, node trades tree positions and colours with its in-order successor,
        // which has no left child. Afterwards node has at most one child and can be unlinked
        // directly. Because whole nodes are moved rather than keys and values copied, each Node
        // object keeps its own pair.
        if (node.Left != null && node.Right != null)
        {
            SortedTreeMap.Node successor = Successor(node);
            SwapNodes(successor, node);
        }
        SortedTreeMap.Node replacement = node.Left != null ? node.Left : node.Right;
        if (replacement != null)
        {
            replacement.Parent = node.Parent;
            if (node.Parent == null) root = replacement;
            else if (node == node.Parent.Left) node.Parent.Left = replacement;
            else node.Parent.Right = replacement;
            node.Parent = null;
            node.Right = null;
            node.Left = null;
            // Removing a red node changes no black heights. Removing a black one requires
            // rebalancing from the child that took its place.
            if (node.IsBlack) FixAfterDelete(replacement);
        }
        else if (node.Parent == null)
        {
            root = null;
        }
        else
        {
            // A black leaf has no child to stand in for it, so node itself starts the rebalancing
            // while still linked and is detached only afterwards.
            if (node.IsBlack) FixAfterDelete(node);
            if (node.Parent != null)
            {
                if (node == node.Parent.Left) node.Parent.Left = null;
                else if (node == node.Parent.Right) node.Parent.Right = null;
                node.Parent = null;
            }
        }
    }

    private void FixAfterDelete(SortedTreeMap.Node node)
    {
        // Node carries an extra black. The loop moves it upward, or resolves it by rotation, until
        // it reaches a red node or the root.
        while (node != root && IsBlackOrNull(node))
        {
            SortedTreeMap.Node sibling;
            if (node == LeftOf(ParentOf(node)))
            {
                sibling = RightOf(ParentOf(node));
                // Red sibling: recolouring and rotating at the parent gives node a black sibling,
                // so one of the later cases applies.
                if (!IsBlackOrNull(sibling))
                {
                    SetColor(sibling, true);
                    SetColor(ParentOf(node), false);
                    RotateLeft(ParentOf(node));
                    sibling = RightOf(ParentOf(node));
                }
                // Sibling with two black children: turning the sibling red removes one black from
                // that side, and the deficit moves up to the parent.
                if (IsBlackOrNull(LeftOf(sibling)) && IsBlackOrNull(RightOf(sibling)))
                {
                    SetColor(sibling, false);
                    node = ParentOf(node);
                }
                else
                {
                    // Sibling's far child is black: a rotation at the sibling puts a red child on
                    // the far side. The final rotation at the parent then absorbs the extra black
                    // and ends the loop by setting node to root.
                    if (IsBlackOrNull(RightOf(sibling)))
                    {
                        SetColor(LeftOf(sibling), true);
                        SetColor(sibling, false);
                        RotateRight(sibling);
                        sibling = RightOf(ParentOf(node));
                    }
                    SetColor(sibling, IsBlackOrNull(ParentOf(node)));
                    SetColor(ParentOf(node), true);
                    SetColor(RightOf(sibling), true);
                    RotateLeft(ParentOf(node));
                    node = root;
                }
            }
            else
            {
                sibling = LeftOf(ParentOf(node));
                if (!IsBlackOrNull(sibling))
                {
                    SetColor(sibling, true);
                    SetColor(ParentOf(node), false);
                    RotateRight(ParentOf(node));
                    sibling = LeftOf(ParentOf(node));
                }
                if (IsBlackOrNull(RightOf(sibling)) && IsBlackOrNull(LeftOf(sibling)))
                {
                    SetColor(sibling, false);
                    node = ParentOf(node);
                }
                else
                {
                    if (IsBlackOrNull(LeftOf(sibling)))
                    {
                        SetColor(RightOf(sibling), true);
                        SetColor(sibling, false);
                        RotateLeft(sibling);
                        sibling = LeftOf(ParentOf(node));
                    }
                    SetColor(sibling, IsBlackOrNull(ParentOf(node)));
                    SetColor(ParentOf(node), true);
                    SetColor(LeftOf(sibling), true);
                    RotateRight(ParentOf(node));
                    node = root;
                }
            }
        }
        // A red node that ended the loop turns black, which supplies the missing black on its
        // path. The root also ends black.
        SetColor(node, true);
    }

    /// <summary>
    /// Exchanges the positions and colours of a and b. This includes the case where one is the
    /// other's direct child, as when the successor is node's right child.
    /// </summary>
    private void SwapNodes(SortedTreeMap.Node a, SortedTreeMap.Node b)
    {
        SortedTreeMap.Node aParent = a.Parent;
        SortedTreeMap.Node aLeft = a.Left;
        SortedTreeMap.Node aRight = a.Right;
        SortedTreeMap.Node bParent = b.Parent;
        SortedTreeMap.Node bLeft = b.Left;
        SortedTreeMap.Node bRight = b.Right;
        bool aIsLeft = aParent != null && a == aParent.Left;
        bool bIsLeft = bParent != null && b == bParent.Left;

        // When a is b's parent, a becomes b's child on the side b occupied, and b takes a's other
        // child.
        if (a == bParent)
        {
            a.Parent = b;
            if (bIsLeft)
            {
                b.Left = a;
                b.Right = aRight;
            }
            else
            {
                b.Right = a;
                b.Left = aLeft;
            }
        }
        else
        {
            a.Parent = bParent;
            if (bParent != null)
            {
                if (bIsLeft) bParent.Left = a;
                else bParent.Right = a;
            }
            b.Left = aLeft;
            b.Right = aRight;
        }

        if (b == aParent)
        {
            b.Parent = a;
            if (aIsLeft)
            {
                a.Left = b;
                a.Right = bRight;
            }
            else
            {
                a.Right = b;
                a.Left = bLeft;
            }
        }
        else
        {
            b.Parent = aParent;
            if (aParent != null)
            {
                if (aIsLeft) aParent.Left = b;
                else aParent.Right = b;
            }
            a.Left = bLeft;
            a.Right = bRight;
        }

        // Children captured before the swap still point at their old parents, so each child is
        // pointed at its new parent here.
        if (a.Left != null) a.Left.Parent = a;
        if (a.Right != null) a.Right.Parent = a;
        if (b.Left != null) b.Left.Parent = b;
        if (b.Right != null) b.Right.Parent = b;

        // Colours are exchanged so each tree position keeps its colour, which leaves black heights
        // unchanged.
        bool isBlack = a.IsBlack;
        a.IsBlack = b.IsBlack;
        b.IsBlack = isBlack;

        if (root == a) root = b;
        else if (root == b) root = a;
    }

    public sealed class Node
    {
        public object Key;
        public object Value;
        public SortedTreeMap.Node Parent;
        public SortedTreeMap.Node Left = null;
        public SortedTreeMap.Node Right = null;
        public bool IsBlack = true;

        public Node(object key, object value, SortedTreeMap.Node parent)
        {
            Key = key;
            Value = value;
            Parent = parent;
        }

        public override string ToString()
        {
            return string.Concat(Key, Resources2.ResolveString(475933584), Value);
        }
    }

    public sealed class Enumerator : IEnumerator
    {
        private SortedTreeMap.Node next;
        private SortedTreeMap.Node current;
        private SortedTreeMap map;
        private object startKey;

        public Enumerator(SortedTreeMap map)
        {
            this.map = map;
            current = null;
            next = map.FirstNode();
        }

        public Enumerator(SortedTreeMap map, object startKey)
        {
            this.map = map;
            this.startKey = startKey;
            current = null;
            next = map.FindCeilingNode(startKey);
        }

        public bool MoveNext()
        {
            if (next == null) return false;
            current = next;
            // The next node is computed ahead, so next always holds what the following MoveNext
            // will return.
            next = map.Successor(next);
            return current != null;
        }

        public object Current
        {
            get { return current.Value; }
        }

        public void Reset()
        {
            current = null;
            // A null startKey means enumeration from the smallest key, as with the first
            // constructor.
            if (startKey == null) next = map.FirstNode();
            else next = map.FindCeilingNode(startKey);
        }
    }
}
