/*
 * Tests 2D skinning, mesh-to-collider copying and per-sprite resource duplication against the
 * example's sprite and bones. Each test starts from a fresh scene built by the constructor. The
 * tests check outputs with hand-worked numbers from that rotated-bone pose. Skin pushes one vertex
 * and weight through the array overload of ApplySkinBlend so that one case can be checked at a
 * time.
 */
using UnityEngine;
using Xunit;

public class Uni2DTests
{
    readonly Uni2DSprite sprite;
    readonly Transform[] bones;
    readonly Uni2DMesh2D mesh2d;

    // The example's sprite and its two-shape mesh, bound where the bones stand; then bone 1, at (2, 0), turns 90
    // degrees about z, which takes (3, 0) to (2, 1) and (3, 1) to (1, 1).
    public Uni2DTests()
    {
        // Engine keeps static lists of components and coroutines, so objects left over from an
        // earlier test are dropped here.
        Engine.NewScene();
        // QualitySettings is static and one test changes it to TwoBones, so each test sets it back
        // here.
        QualitySettings.blendWeights = BlendWeights.FourBones;
        sprite = Program.Sprite();
        bones = Program.Bones();
        mesh2d = Program.Mesh2D(sprite.transform, bones);
        bones[1].rotation = Quaternion.Euler(0f, 0f, 90f);
    }

    /// <summary>
    /// xy holds flattened pairs; the pair count must match the number of points, and each
    /// coordinate is compared to 4 decimal places.
    /// </summary>
    static void AssertPoints(Vector2[] points, params float[] xy)
    {
        Assert.Equal(xy.Length / 2, points.Length);
        for (var i = 0; i < points.Length; i++)
        {
            Assert.Equal(xy[2 * i], points[i].x, 4);
            Assert.Equal(xy[2 * i + 1], points[i].y, 4);
        }
    }

    Vector2 Skin(Vector3 vertex, BoneWeight weight, SkinQuality quality)
    {
        var skinned = new Vector3[1];
        Uni2DSkinningUtils.ApplySkinBlend(ref skinned, new[] { vertex }, mesh2d.bindposes, new[] { weight }, bones, sprite.transform, quality);
        return skinned[0];
    }

    /// <summary>
    /// Shape 0 skins (1, 0) and (3, 0) to (1, 0) and (2, 1), and shape 1 skins (3, 1) to (1, 1);
    /// each shape is expected to become its own collider path.
    /// </summary>
    [Fact]
    public void SkinnedShapesGoIntoTheColliderOnePathEach()
    {
        var collider = sprite.GetComponent<PolygonCollider2D>();
        Uni2DMesh2D.CopyVertices(Uni2DSkinningUtils.ApplySkinBlend(mesh2d, bones, sprite.transform), collider);
        Assert.Equal(2, collider.pathCount);
        AssertPoints(collider.GetPath(0), 1f, 0f, 2f, 1f);
        AssertPoints(collider.GetPath(1), 1f, 1f);
    }

    [Fact]
    public void WeightsAreRenormalisedOverTheBonesTheQualityUses()
    {
        // Bone 0 carries 0.6 and bone 1 carries 0.2 twice, so how many weights a quality keeps
        // changes the renormalised blend.
        var weight = new BoneWeight { boneIndex0 = 0, weight0 = 0.6f, boneIndex1 = 1, weight1 = 0.2f, boneIndex2 = 1, weight2 = 0.2f };
        var vertex = new Vector3(3f, 0f, 0f);
        // Bone1 keeps only the 0.6 on the unmoved bone 0, which becomes 1, so the vertex stays at
        // (3, 0).
        AssertPoints(new[] { Skin(vertex, weight, SkinQuality.Bone1) }, 3f, 0f);
        // Bone2 keeps 0.6 and 0.2, which become 0.75 and 0.25: 0.75 × (3, 0) + 0.25 × (2, 1) =
        // (2.75, 0.25).
        AssertPoints(new[] { Skin(vertex, weight, SkinQuality.Bone2) }, 2.75f, 0.25f);
        // Bone4 uses all four weights: 0.6 × (3, 0) + 0.4 × (2, 1) = (2.6, 0.4).
        AssertPoints(new[] { Skin(vertex, weight, SkinQuality.Bone4) }, 2.6f, 0.4f);
        QualitySettings.blendWeights = BlendWeights.TwoBones;
        // Auto is expected to follow QualitySettings.blendWeights, so TwoBones gives the same
        // result as Bone2.
        AssertPoints(new[] { Skin(vertex, weight, SkinQuality.Auto) }, 2.75f, 0.25f);
    }

    [Fact]
    public void SkinningRulesForBonesRootAndMesh()
    {
        // With an empty bone array, the target is expected to keep its earlier contents.
        var untouched = new[] { new Vector3(7f, 7f, 7f) };
        Uni2DSkinningUtils.ApplySkinBlend(ref untouched, new[] { new Vector3(3f, 0f, 0f) }, mesh2d.bindposes,
            new[] { new BoneWeight { boneIndex0 = 1, weight0 = 1f } }, new Transform[0], sprite.transform);
        AssertPoints(new Vector2[] { untouched[0] }, 7f, 7f);

        var mesh = new Mesh { vertices = new[] { new Vector3(1f, 0f, 0f), new Vector3(3f, 0f, 0f) }, bindposes = mesh2d.bindposes, boneWeights = mesh2d.shapes[0].GetBoneWeightStructs() };
        // The sprite is moved to (0, 5), so the skinned points come back 5 lower: (1, 0) becomes
        // (1, -5), and (2, 1) becomes (2, -4).
        sprite.transform.position = new Vector3(0f, 5f, 0f);
        var skinned = new Vector3[2];
        Uni2DSkinningUtils.ApplySkinBlend(ref skinned, mesh, bones, sprite.transform);
        AssertPoints(new Vector2[] { skinned[0], skinned[1] }, 1f, -5f, 2f, -4f);

        // With bone 1 gone and bone 0 raised by 2, the lost bone's half keeps the vertex at its
        // bound place. The result is halfway between (3, 2) and (3, 0), which is (3, 1).
        bones[1] = null;
        var halfOnTheLostBone = new BoneWeight { boneIndex0 = 0, weight0 = 0.5f, boneIndex1 = 1, weight1 = 0.5f };
        sprite.transform.position = Vector3.zero;
        bones[0].position = new Vector3(0f, 2f, 0f);
        AssertPoints(new[] { Skin(new Vector3(3f, 0f, 0f), halfOnTheLostBone, SkinQuality.Bone2) }, 3f, 1f);
    }

    [Fact]
    public void MeshToColliderCopiesShapesClearsSkinAndConvertsWeights()
    {
        var collider = sprite.GetComponent<PolygonCollider2D>();
        // The extra paths set here must be gone afterwards, since the copy leaves exactly one path
        // per shape.
        collider.pathCount = 5;
        mesh2d.CopyVertices(collider);
        Assert.Equal(2, collider.pathCount);
        AssertPoints(collider.GetPath(0), 1f, 0f, 3f, 0f);
        AssertPoints(collider.GetPath(1), 3f, 1f);

        var weight = new BoneWeight { boneIndex0 = 1, boneIndex1 = 2, boneIndex2 = 3, boneIndex3 = 4, weight0 = 0.1f, weight1 = 0.2f, weight2 = 0.3f, weight3 = 0.4f };
        // A round trip through Uni2DBoneWeight must keep all four indices and weights.
        Uni2DBoneWeight stored = weight;
        Assert.Equal(weight, (BoneWeight)stored);
        Assert.Equal(new[] { weight }, new Uni2DMeshShape2D { boneWeights = new[] { stored } }.GetBoneWeightStructs());

        // ClearSkin is expected to null the bindposes and every shape's weights, not just empty
        // them.
        mesh2d.ClearSkin();
        Assert.Null(mesh2d.bindposes);
        Assert.All(mesh2d.shapes, shape => Assert.Null(shape.GetBoneWeightStructs()));
    }

    [Fact]
    public void DuplicateResourcesGivesTheSpriteItsOwnCopies()
    {
        var mesh = sprite.spriteData.renderMesh;
        var material = sprite.spriteData.generatedMaterial;
        var colliderMesh = sprite.spriteData.meshCollidersList[0];
        // Each resource should be replaced by a copy, and every holder of the old resource should
        // point to that same copy.
        Uni2DEditorResourceCopyUtils.DuplicateResources(sprite);

        var copy = sprite.GetComponent<MeshFilter>().sharedMesh;
        Assert.NotSame(mesh, copy);
        Assert.Same(copy, sprite.spriteData.renderMesh);
        Assert.Equal(mesh.vertices, copy.vertices);
        Assert.Equal(mesh.GetIndices(0), copy.GetIndices(0));

        Assert.NotSame(material, sprite.spriteData.generatedMaterial);
        Assert.Same(sprite.spriteData.generatedMaterial, sprite.spriteData.renderMeshMaterial);
        Assert.Same(sprite.spriteData.generatedMaterial, sprite.renderer.sharedMaterial);
        Assert.Equal(material.name, sprite.renderer.sharedMaterial.name);
        Assert.Same(material.shader, sprite.renderer.sharedMaterial.shader);

        Assert.NotSame(colliderMesh, sprite.spriteData.meshCollidersList[0]);
        Assert.Same(sprite.spriteData.meshCollidersList[0], sprite.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal(colliderMesh.vertices, sprite.spriteData.meshCollidersList[0].vertices);

        // A sprite that has only a SkinnedMeshRenderer should have that renderer's mesh duplicated
        // too.
        var skinnedOnly = new GameObject("Skinned Sprite").AddComponent<Uni2DSprite>();
        skinnedOnly.spriteData.renderMesh = mesh;
        var skin = skinnedOnly.gameObject.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = mesh;
        Uni2DEditorResourceCopyUtils.DuplicateResources(skinnedOnly);
        Assert.NotSame(mesh, skin.sharedMesh);
        Assert.Same(skin.sharedMesh, skinnedOnly.spriteData.renderMesh);
    }

    [Fact]
    public void DuplicateMeshCopiesEveryChannelSubmeshAndTopology()
    {
        var mesh = new Mesh
        {
            name = "Full", vertices = new[] { new Vector3(1f, 2f, 0f), new Vector3(3f, 0f, 0f) }, uv = new[] { new Vector2(0f, 1f) },
            uv2 = new[] { new Vector2(1f, 0f) }, colors32 = new[] { new Color32 { r = 255, a = 128 } }, tangents = new[] { new Vector4 { x = 1f, w = -1f } },
            normals = new[] { new Vector3(0f, 0f, -1f) }, boneWeights = mesh2d.shapes[0].GetBoneWeightStructs(), bindposes = mesh2d.bindposes, subMeshCount = 2
        };
        // Two submeshes with different topologies check that the indices and topology are copied
        // per submesh.
        mesh.SetIndices(new[] { 0, 1, 0 }, MeshTopology.Triangles, 0);
        mesh.SetIndices(new[] { 0, 1 }, MeshTopology.Lines, 1);
        mesh.RecalculateBounds();

        var copy = Uni2DEditorResourceCopyUtils.DuplicateMesh(mesh);
        Assert.NotSame(mesh, copy);
        Assert.Equal(mesh.name, copy.name);
        Assert.Equal(mesh.vertices, copy.vertices);
        Assert.Equal(mesh.uv, copy.uv);
        Assert.Equal(mesh.uv2, copy.uv2);
        Assert.Equal(mesh.colors32, copy.colors32);
        Assert.Equal(mesh.tangents, copy.tangents);
        Assert.Equal(mesh.normals, copy.normals);
        Assert.Equal(mesh.boneWeights, copy.boneWeights);
        Assert.Equal(mesh.bindposes, copy.bindposes);
        Assert.Equal(mesh.bounds, copy.bounds);
        Assert.Equal(2, copy.subMeshCount);
        Assert.Equal(new[] { 0, 1 }, copy.GetIndices(1));
        Assert.Equal(MeshTopology.Lines, copy.GetTopology(1));

        // A null source is expected to give an empty mesh rather than null.
        Assert.Empty(Uni2DEditorResourceCopyUtils.DuplicateMesh(null).vertices);
    }
}
