/*
 * Assigns sprite sorting orders to isometric objects under this GameObject so that objects behind
 * others are drawn first. It caches the child IsoObject list, builds for each object the list of
 * objects that compare as behind it, then runs a depth-first topological sort that numbers objects
 * in steps of 3. UpdateIsoObjectList and TopoSort share one lock, so the list is not replaced in
 * the middle of a sort.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using TTB.Services;
using UnityEngine;

namespace TTB.Managers
{
    [ExecuteInEditMode]
    public class IsoSortingManager : MonoBehaviour
    {
        private UserService _UserService;
        public UserService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    _UserService = SC.Resolve<UserService>();
                }
                return _UserService;
            }
        }

        private int maxDepth = 0;
        private List<IsoObject> _isoObjectList;
        private object _isoLock = new object();

        public void Init()
        {
            UpdateIsoObjectList();
        }

        public void UpdateIsoObjectList()
        {
            lock (_isoLock)
            {
                // Only components present at call time are captured; children added later are left
                // out until this runs again.
                _isoObjectList = GetComponentsInChildren<IsoObject>().ToList();
            }
        }

        /// <summary>
        /// Compares every pair, so cost grows with the square of the object count; it also resets
        /// Visited, which the following traversal in TopoSort depends on.
        /// </summary>
        public void CalcDependencies(List<IsoObject> isoObjs)
        {
            foreach (IsoObject curNode in isoObjs)
            {
                if (curNode == null)
                {
                    continue;
                }
                curNode.BehindObjects.Clear();

                foreach (IsoObject node in isoObjs)
                {
                    if (curNode == node)
                    {
                        continue;
                    }
                    int comp = curNode.CompareTo(node);
                    // A positive CompareTo result puts node behind curNode, so node must end up
                    // with a lower depth.
                    if (comp >= 1)
                    {
                        curNode.BehindObjects.Add(node); 
                    }
                }
                curNode.Visited = false;
            }
        }

        public void TopoSort()
        {
            lock (_isoLock)
            {
                CalcDependencies(_isoObjectList);
                maxDepth = 0;
                foreach (IsoObject curNode in _isoObjectList)
                {
                    if (curNode == null)
                    {
                        continue;
                    }
                    // Nodes already reached through another node's behind list are skipped inside
                    // visitNode.
                    visitNode(curNode);
                }
            }
        }

        private void visitNode(IsoObject node)
        {
            if (!node.Visited)
            {
                node.Visited = true;
                // Post-order: everything behind this node is numbered before it. Visited is set
                // before recursing, so a cycle in the behind lists stops instead of recursing
                // forever; the list is copied before looping.
                foreach (IsoObject n in node.BehindObjects.ToList())
                {
                    visitNode(n);
                }
                // Depths go 3, 6, 9 in finishing order; at depth 6 the background sprite gets 5,
                // the foreground 7, and a two-sprite foreground array gets 7 and 8.
                node.Depth = maxDepth = maxDepth + 3;
                if (node.FgSprite != null)
                {
                    node.FgSprite.sortingOrder = node.Depth + 1;
                }
                if (node.FgSpriteArr != null && node.FgSpriteArr.Length > 0)
                {
                    for (int i = 0; i < node.FgSpriteArr.Length; i++)
                    {
                        node.FgSpriteArr[i].sortingOrder = node.Depth + 1 + i;
                    }
                }
                if (node.BgSprite != null)
                {
                    node.BgSprite.sortingOrder = node.Depth - 1;
                }
            }
        }
    }
}
