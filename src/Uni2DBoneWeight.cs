/*
 * Holds the four bone indices and four weights of a bone weight as serializable fields, with
 * implicit conversions both ways so it can be passed where a BoneWeight struct is expected and
 * built back from one.
 */
using System;
using UnityEngine;

[Serializable]
public class Uni2DBoneWeight {
  public int boneIndex0;
  public int boneIndex1;
  public int boneIndex2;
  public int boneIndex3;
  public float weight0;
  public float weight1;
  public float weight2;
  public float weight3;

  public Uni2DBoneWeight(BoneWeight weight) {
    this.boneIndex0 = weight.boneIndex0;
    this.boneIndex1 = weight.boneIndex1;
    this.boneIndex2 = weight.boneIndex2;
    this.boneIndex3 = weight.boneIndex3;
    this.weight0 = weight.weight0;
    this.weight1 = weight.weight1;
    this.weight2 = weight.weight2;
    this.weight3 = weight.weight3;
  }

  /// <summary>
  /// Copies all eight fields into a new struct; a null argument throws as soon as its fields are
  /// read.
  /// </summary>
  public static implicit operator BoneWeight(Uni2DBoneWeight weight) {
    return new BoneWeight() {
      boneIndex0 = weight.boneIndex0, boneIndex1 = weight.boneIndex1, boneIndex2 = weight.boneIndex2,
      boneIndex3 = weight.boneIndex3, weight0 = weight.weight0, weight1 = weight.weight1,
      weight2 = weight.weight2, weight3 = weight.weight3
    };
  }

  public static implicit operator Uni2DBoneWeight(BoneWeight weight) {
    return new Uni2DBoneWeight(weight);
  }

} //!Uni2DBoneWeight 
