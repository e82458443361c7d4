/*
 * A directed graph keyed by value, where each node keeps both its parent list and its child list,
 * so edges can be walked either way. Add creates nodes on demand in nodeSet, so a value appears at
 * most once. Remove unlinks a node from every other node. ListToRoot gathers every ancestor of a
 * value by recursing through parents, and ListMerge combines the branches while dropping
 * duplicates.
 */
using System.Collections.Generic;
using System.Linq;

public class Graph<T>
{
    private class GraphNode<G>
    {
        #region variables

        internal G value;

        internal List<GraphNode<G>> parents = new List<GraphNode<G>>();
        internal List<GraphNode<G>> children = new List<GraphNode<G>>();
        #endregion
    }

    private Dictionary<T, GraphNode<T>> nodeSet = new Dictionary<T, GraphNode<T>>();

    public int Count => nodeSet.Count;

    public Graph() { }

    public bool Contains(T value) => !(Find(value) == null);

    public void Add(T value)
    {
        GetNode(value);
    }

    /// <summary>
    /// Both nodes are created if missing, and Relate skips an edge that already exists.
    /// </summary>
    public void Add(T parent, T child)
    {
        GraphNode<T> childNode = GetNode(child);
        GraphNode<T> parentNode = GetNode(parent);
        Relate(parentNode, childNode);
    }

    /// <summary>
    /// A value that is not present is ignored. Removing it takes it out of every remaining node's
    /// parent and child lists.
    /// </summary>
    public void Remove(T value)
    {
        var node = Find(value);
        if (node != null)
        {
            nodeSet.Remove(value);
            foreach (var n in nodeSet)
            {
                if (n.Value.parents.Contains(node))
                    n.Value.parents.Remove(node);
                if (n.Value.children.Contains(node))
                    n.Value.children.Remove(node);
            }
        }
    }
    
    public List<T> ListToRoot(T value)
    {
        return ListToRootRec(value);
    }

    /// <summary>
    /// Lists the ancestors with deeper ones first and leaves out the value itself. The parents must
    /// not form a cycle back to a visited node, or the recursion never ends. Example: A is the
    /// parent of B, and B is the parent of C. For C, the recursion gives [A] for B, the merge keeps
    /// [A], and appending B gives [A, B].
    /// </summary>
    public List<T> ListToRootRec(T value)
    {
        List<T> result = new List<T>();
        GraphNode<T> node = Find(value);
        if (node != null)
            foreach (var parent in node.parents)
            {
                // A parent already collected through another branch is not walked again.
                if(!result.Contains(parent.value))
                { 
                    result = ListMerge(result, ListToRootRec(parent.value));
                    result.Add(parent.value);
                }
            }
        return result;
    }
    
    /// <summary>
    /// Returns a new list; when one input is empty, it returns a copy of the other. Items of l2
    /// that come before a shared item are placed ahead of it, and those after it follow it until
    /// the next l1 item. Example: [X, B] and [A, B] give [X, A, B].
    /// </summary>
    public List<T> ListMerge(List<T> l1, List<T> l2)
    {
        List<T> result = new List<T>();

        if ((l1 == null || l1.Count == 0) && (l2 != null || l2.Count > 0))
        {
            result.AddRange(l2);
            return result;
        }

        if ((l2 == null || l2.Count == 0) && (l1 != null || l1.Count > 0))
        {
            result.AddRange(l1);
            return result;
        }

        int closestItemIndex = 0;

        foreach (T item in l1)
        {
            if (l2.Contains(item))
            {
                int indexOfItemInL2 = l2.FindIndex((e1) =>
                {
                    return e1.Equals(item);
                });
                if (indexOfItemInL2 > closestItemIndex)
                {

                    for (int i = closestItemIndex; i < indexOfItemInL2; i++)

                    {
                        if (!result.Contains(l2[i]))
                        {
                            result.Add(l2[i]);
                            closestItemIndex = i;
                        }
                        else
                        {
                            break;
                        }
                    }

                }
            }

            // An l1 item already placed from l2 is not added again.
            if (!result.Contains(item))
                result.Add(item);


            // After the shared item, trailing l2 items are copied until one that l1 also holds,
            // which keeps that item's own placement.
            if (l2.Contains(item))
            {
                int indexOfItemInL2 = l2.FindIndex((e1) =>
                {
                    return e1.Equals(item);
                });

                for (int i = indexOfItemInL2 + 1; i < l2.Count; i++)
                {
                    if (l1.Contains(l2[i]))
                    {
                        break;
                    }

                    if (!result.Contains(l2[i]))
                    {
                        result.Add(l2[i]);
                    }
                    else
                    {
                        continue;
                    }

                }

            }
        }

        return result;
    }

    #region private methods
    /// <summary>
    /// The check on each side keeps the parent and child lists free of duplicate links.
    /// </summary>
    private void Relate(GraphNode<T> _parent, GraphNode<T> _child)
    {
        if (!_parent.children.Contains(_child))
            _parent.children.Add(_child);
        if (!_child.parents.Contains(_parent))
            _child.parents.Add(_parent);
    }
    /// <summary>
    /// Finds the node for a value, or creates and registers a new one.
    /// </summary>
    private GraphNode<T> GetNode(T value)
    {
        GraphNode<T> node = Find(value);
        if (node == null)
        {
            node = new GraphNode<T>() { value = value };
            nodeSet.Add(value, node);
        }
        return node;
    }

    private GraphNode<T> Find(T value) => nodeSet.ContainsKey(value) ? nodeSet[value] : null;

    #endregion
}
