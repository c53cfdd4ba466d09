/*
 * Gives a sprite its own copies of its render mesh, generated material and physics collider
 * meshes, repointing the components and sprite data at each copy so later changes to them do not
 * reach the objects they came from. DuplicateResources drives this and calls DuplicateMesh for
 * every mesh, which builds a fresh mesh and copies geometry, skinning data and submesh indices
 * across.
 */
using UnityEngine;

public static class Uni2DEditorResourceCopyUtils {
  public static void DuplicateResources(Uni2DSprite sprite2d, bool boneMode = false) {
    // Mesh
    var mesh = sprite2d.spriteData.renderMesh;
    if (mesh != null) {
      var duplicatedMesh = Uni2DEditorResourceCopyUtils.DuplicateMesh(mesh);
      var meshFilter = sprite2d.GetComponent<MeshFilter>();
      var skinMesh = sprite2d.GetComponent<SkinnedMeshRenderer>();
      if (meshFilter != null) {
        meshFilter.sharedMesh = duplicatedMesh;
      }
      if (skinMesh != null) {
        skinMesh.sharedMesh = duplicatedMesh;
      }
      // The sprite data is updated after the mesh filter and skinned renderer, so all three refer
      // to the same duplicate.
      sprite2d.spriteData.renderMesh = duplicatedMesh;
    }

    // Material
    if (sprite2d.spriteData.generatedMaterial != null) {
      sprite2d.spriteData.generatedMaterial = new Material(sprite2d.spriteData.generatedMaterial);
      // The render material and the renderer's shared material both point at the single new copy.
      sprite2d.spriteData.renderMeshMaterial = sprite2d.spriteData.generatedMaterial;
      sprite2d.renderer.sharedMaterial = sprite2d.spriteData.generatedMaterial;
    }

    // Physics2D mesh
    var physicsMeshList = sprite2d.spriteData.meshCollidersList;
    var physicsMeshComponentList = sprite2d.spriteData.meshColliderComponentsList;
    var physicsMeshCount = physicsMeshList.Count;
    // Collider components are matched to meshes by index, so the component list must be at least
    // as long as the mesh list; a null component is skipped but its slot still receives the copy.
    for (var i = 0; i < physicsMeshCount; i++) {
      var physicsMesh = physicsMeshList[i];
      var duplicatedMesh = Uni2DEditorResourceCopyUtils.DuplicateMesh(physicsMesh);
      var duplicatedMeshComp = physicsMeshComponentList[i];
      if (duplicatedMeshComp != null) {
        duplicatedMeshComp.sharedMesh = duplicatedMesh;
      }
      physicsMeshList[i] = duplicatedMesh;
    }
  }

  public static Mesh DuplicateMesh(Mesh src) {
    var dst = new Mesh();
    // A null source yields an empty new mesh rather than null.
    if (src == null) {
      return dst;
    }
    dst.vertices = src.vertices;
    dst.uv = src.uv;
    dst.uv2 = src.uv2;
    dst.colors32 = src.colors32;
    dst.tangents = src.tangents;
    dst.normals = src.normals;
    dst.boneWeights = src.boneWeights;
    dst.bindposes = src.bindposes;
    dst.bounds = src.bounds;
    dst.name = src.name;
    var subMeshCount = src.subMeshCount;
    dst.subMeshCount = subMeshCount;
    for (var subMeshIndex = 0; subMeshIndex < subMeshCount; subMeshIndex++) {
      dst.SetIndices(src.GetIndices(subMeshIndex), src.GetTopology(subMeshIndex), subMeshIndex);
    }
    dst.RecalculateBounds();
    dst.Optimize();
    return dst;
  }

} //!Uni2DEditorResourceCopyUtils 
