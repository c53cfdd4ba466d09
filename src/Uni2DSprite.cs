using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A 2D sprite; spriteData holds the resources it renders and collides with.
/// </summary>
public class Uni2DSprite : MonoBehaviour {
  public Uni2DSpriteData spriteData = new Uni2DSpriteData();
} //!Uni2DSprite

[Serializable]
public class Uni2DSpriteData {
  public Mesh renderMesh;
  public Material generatedMaterial;
  public Material renderMeshMaterial;
  // Collider meshes and the components that use them, index for index.
  public List<Mesh> meshCollidersList = new List<Mesh>();
  public List<MeshCollider> meshColliderComponentsList = new List<MeshCollider>();
} //!Uni2DSpriteData
