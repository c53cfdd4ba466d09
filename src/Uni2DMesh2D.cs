/*
 * Stores 2D shapes as vertex arrays with optional per-vertex bone weights and shared bind poses,
 * and copies shape outlines into a PolygonCollider2D, one path per shape.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Uni2DMeshShape2D {
  public Vector2[] vertices;
  public Uni2DBoneWeight[] boneWeights;

  /// <summary>
  /// Returns null when no weights are stored; otherwise each entry converts through the implicit
  /// BoneWeight operator.
  /// </summary>
  public BoneWeight[] GetBoneWeightStructs() {
    if (boneWeights == null) {
      return null;
    }
    var weightStructCount = boneWeights.Length;
    BoneWeight[] ret = new BoneWeight[weightStructCount];
    for (int i=0; i<weightStructCount; i++) {
      ret[i] = boneWeights[i];
    }
    return ret;
  }

} //!Uni2DMeshShape2D 

[Serializable]
public class Uni2DMesh2D {
  public List<Uni2DMeshShape2D> shapes;
  public Matrix4x4[] bindposes;

  public void ClearSkin() {
    this.bindposes = null;
    if (this.shapes != null) {
      foreach (var shape2d in this.shapes) {
        shape2d.boneWeights = null;
      }
    }
  }

  public void CopyVertices(PolygonCollider2D coll2d) {
    // Points are emptied first, so when shapes is null the collider is left with no outline.
    coll2d.points = new Vector2[0];
    if (this.shapes == null) {
      return;
    }
    coll2d.pathCount = this.shapes.Count;
    var pathIndex = 0;
    foreach(var shape in this.shapes) {
      coll2d.SetPath(pathIndex, shape.vertices);
      pathIndex++;
    }
  }

  public static void CopyVertices(List<Vector2[]> vertices2d, PolygonCollider2D coll2d) {
    coll2d.points = new Vector2[0];
    // Each list entry becomes one path, in list order.
    coll2d.pathCount = vertices2d.Count;
    var pathIndex = 0;
    foreach(var shape2d in vertices2d) {
      coll2d.SetPath(pathIndex, shape2d);
      pathIndex++;
    }
  }

} //!Uni2DMesh2D 
