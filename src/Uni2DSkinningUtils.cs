/*
 * Deforms vertices by linear blend skinning: each vertex is moved by up to four bone matrices and
 * the results are mixed by its normalized weights, giving positions in the root transform's local
 * space. The 2D overload widens each shape to 3D, skins it and narrows it back, the Mesh overload
 * reads its arrays from the mesh, and both end in the array overload, which fills a
 * caller-supplied array.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Uni2DSkinningUtils {

  public static List<Vector2[]> ApplySkinBlend(Uni2DMesh2D mesh, Transform[] boneTransforms, Transform rootTransform, SkinQuality quality = SkinQuality.Auto) {
    var resultVertices2d = new List<Vector2[]>();
    foreach (var shape in mesh.shapes) {
      var vertices = shape.vertices;
      var vertexCount = vertices.Length;
      var vertices3d = new Vector3[vertexCount];
      for (var vindex = 0; vindex < vertexCount; vindex++) {
        vertices3d[vindex] = vertices[vindex];
      }
      var skinVertices = new Vector3[vertexCount];
      ApplySkinBlend(ref skinVertices, vertices3d, mesh.bindposes, shape.GetBoneWeightStructs(), boneTransforms,
        rootTransform, quality);
      var outVertices2d = new Vector2[vertexCount];
      for (var vindex = 0; vindex < vertexCount; vindex++) {
        outVertices2d[vindex] = skinVertices[vindex];
      }
      resultVertices2d.Add(outVertices2d);
    }
    return resultVertices2d;
  }
  
  public static void ApplySkinBlend(ref Vector3[] skinVertices, Mesh mesh, Transform[] boneTransforms, Transform rootTransform, SkinQuality quality = SkinQuality.Auto) {
    ApplySkinBlend(ref skinVertices, mesh.vertices, mesh.bindposes, mesh.boneWeights, boneTransforms, rootTransform,
      quality);
  }

  public static void ApplySkinBlend(ref Vector3[] skinVertices, Vector3[] vertices, Matrix4x4[] bindposes, BoneWeight[] weights, Transform[] boneTransforms, Transform rootTransform, SkinQuality quality = SkinQuality.Auto) {
    // With no bones the output array is left untouched, so the caller keeps whatever it held,
    // zeros for a freshly allocated one.
    if (boneTransforms.Length <= 0) {
      return;
    }

    var skinCount = 0;
    // Quality picks how many weight slots are read per vertex; Auto, and any other value, follows
    // the project's blend-weights quality setting, defaulting to four.
    switch (quality) {
      case SkinQuality.Bone1:{
        skinCount = 1;
      }break;
      case SkinQuality.Bone2: {
        skinCount = 2;
      } break;
      case SkinQuality.Bone4: {
        skinCount = 4;
      } break;
      case SkinQuality.Auto:
      default: {
        switch (QualitySettings.blendWeights) {
          case BlendWeights.OneBone:skinCount = 1;break;
          case BlendWeights.TwoBones:skinCount = 2;break;
          case BlendWeights.FourBones:default: skinCount = 4; break;
        }
      } break;
    }
    
    var vertexCount = vertices.Length;
    for (var vindex = 0; vindex < vertexCount; vindex++) {
      var vertex = vertices[vindex];
      var weight = weights[vindex];
      var blendVertices = Vector3.zero;
      var blendWeights = new float[skinCount];
      var boneIndices = new int[skinCount];
      // Only the first skinCount slots are copied; under Bone2, slots 2 and 3 are ignored even if
      // they carry weight.
      for (var skindex = 0; skindex < skinCount; skindex++) {
        float skinWeight = 0.0f;
        var skinBoneIndex = 0;
        switch (skindex) {
          case 0: {
            skinWeight = weight.weight0;
            skinBoneIndex = weight.boneIndex0;
          } break;
          case 1: {
            skinWeight = weight.weight1;
            skinBoneIndex = weight.boneIndex1;
          } break;
          case 2: {
            skinWeight = weight.weight2;
            skinBoneIndex = weight.boneIndex2;
          } break;
          case 3: {
            skinWeight = weight.weight3;
            skinBoneIndex = weight.boneIndex3;
          } break;
        }
        blendWeights[skindex] = skinWeight;
        boneIndices[skindex] = skinBoneIndex;
      }
      
      var weightSum = 0.0f;
      for (var skindex = 0; skindex < skinCount; skindex++) {
        weightSum = weightSum + blendWeights[skindex];
      }
      
      // Renormalizing makes the used weights sum to one, e.g. 0.6, 0.3, 0.1 under Bone2 become
      // 0.667 and 0.333; an all-zero set is left as is and the vertex collapses to the origin.
      if (weightSum != 0.0f) {
        for (var skindex = 0; skindex < skinCount; skindex++) {
          blendWeights[skindex] = blendWeights[skindex] / weightSum;
        }
      }

      for (var skindex = 0; skindex < skinCount; skindex++) {
        var boneIndex = boneIndices[skindex];
        var boneTransform = boneTransforms[boneIndex];
        var skinVertex = Vector3.zero;
        // A missing bone leaves the vertex at its original position for that slot, still scaled by
        // the slot's weight.
        if (boneTransform == null) {
          skinVertex = vertex;
        }
        else {
          // The bind pose maps the vertex into bone space, the bone's world matrix moves it with
          // the bone, and the root's inverse brings it back into root-local space.
          var mat = rootTransform.worldToLocalMatrix * boneTransform.localToWorldMatrix * bindposes[boneIndex];
          skinVertex = mat.MultiplyPoint(vertex);
        }
        blendVertices = blendVertices + (skinVertex * blendWeights[skindex]);
      }

      skinVertices[vindex] = blendVertices;
    }
  }

} //!Uni2DSkinningUtils 
