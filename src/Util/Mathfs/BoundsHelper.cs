/*
 * Computes an axis-aligned box, in a root transform's local space, that encloses the meshes of a
 * transform and its descendants. The public entry points start a recursive walk that moves all
 * eight corners of each mesh's local bounds into root space. Those corners widen a shared
 * two-element min/max array, which is finally turned into a Bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Util.Mathfs
{
    public static class BoundsHelper
    {
        /// <summary>
        /// Sign pattern for the eight corners of a box: the center plus the extents scaled by each
        /// sign triple yields every corner.
        /// </summary>
        static readonly Vector3[] boxExtents = new Vector3[]
        {
            new Vector3(-1, -1, -1),
            new Vector3(+1, -1, -1),
            new Vector3(-1, +1, -1),
            new Vector3(+1, +1, -1),
            new Vector3(-1, -1, +1),
            new Vector3(+1, -1, +1),
            new Vector3(-1, +1, +1),
            new Vector3(+1, +1, +1),
        };
        public static Bounds GetRendererBounds(Transform t)
        {
            return GetRendererBoundsInChildren(t, t);
        }

        public static Bounds GetRendererBoundsInChildren(Transform root, Transform transform)
        {
            // Starts with an empty ignore set and includeAllChildren set to true, so no node is
            // skipped.
            return GetRendererBoundsInChildren(root, new HashSet<Transform>(), transform, true);
        }

        static private void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, HashSet<Transform> ignoreItems, Transform t, bool includeAllChildren)
        {
            if (ignoreItems.Contains(t))
            {
                return;
            }

            Mesh mesh = null;

            // A MeshFilter's mesh takes precedence; the SkinnedMeshRenderer's shared mesh is used
            // only when no MeshFilter mesh is present.
            var meshFilter = t.GetComponent<MeshFilter>();
            if (meshFilter != null && meshFilter.sharedMesh != null)
            {
                mesh = meshFilter.sharedMesh;
            }
            else
            {
                var smr = t.GetComponent<SkinnedMeshRenderer>();
                if (smr != null && smr.sharedMesh != null)
                {
                    mesh = smr.sharedMesh;
                }
            }

            if (mesh != null)
            {
                var localBounds = mesh.bounds;
                // Maps mesh-local points to world space and then into the root's local space. With
                // an unrotated root at the world origin and the node at (2,0,0), the corner
                // (1,1,1) lands at (3,1,1).
                var meshToRoot = rootWorldToLocal * t.localToWorldMatrix;

                for (var i = 0; i < 8; i++)
                {
                    var localCorner = localBounds.center +
                                      Vector3.Scale(localBounds.extents, boxExtents[i]);
                    var rootCorner = meshToRoot.MultiplyPoint(localCorner);

                    minMax[0] = Vector3.Min(minMax[0], rootCorner);
                    minMax[1] = Vector3.Max(minMax[1], rootCorner);
                }
            }

            for (var i=0; i<t.childCount; ++i)
            {
                var child = t.GetChild(i);
                // When includeAllChildren is false, a child carrying a Collider is skipped
                // together with its whole subtree.
                if (!includeAllChildren && child.GetComponent<Collider>() != null)
                {
                    // skip fine grained collider nodes
                    continue;
                }

                GetRendererBoundsInChildren(rootWorldToLocal, minMax, ignoreItems, child, includeAllChildren);
            }

        }

        static private Bounds GetRendererBoundsInChildren(Transform root, HashSet<Transform> ignoreItems, Transform transform, bool includeAllChildren)
        {
            // Min starts at float.MaxValue and max at float.MinValue, so the first corner replaces
            // both.
            var bigFlt = new Vector3(float.MinValue,float.MinValue,float.MinValue);
            var smallFlt = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var minMax = new Vector3[] { smallFlt, bigFlt };
            GetRendererBoundsInChildren(root.worldToLocalMatrix, minMax, ignoreItems, transform, includeAllChildren);
            var bounds = new Bounds();
            // If no mesh was found, both values stay at their starting extremes and a default
            // Bounds with zero center and zero size is returned.
            if (minMax[0] != smallFlt &&minMax[1] !=bigFlt)
            {
                bounds.SetMinMax(minMax[0], minMax[1]);
            }
            return bounds;
        }
    }
}
