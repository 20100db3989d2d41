/*
 * Tests UVFreeDemoController by sending it messages and simulated mouse input, then checking its
 * index fields, terrain camera position, model rotation, material properties and UI rows. Every
 * test starts from a controller returned by Started, and the material checks read it through
 * Shared, both helpers imported from JobTests. The Engine collection keeps xunit from running
 * these tests in parallel with others in that collection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static JobTests;

// The rules that the jobs rest on.
[Collection("Engine")]
public class RuleTests
{
    /// <summary>
    /// Each row gives the message suffix, the index field that message moves, the list length and
    /// whether terrain mode is on. For Texture with 3 entries, Prev from 0 gives 2 and Next then
    /// gives 0.
    /// </summary>
    [Theory]
    [InlineData("Texture", "currentMainTextureIndex", 3, false)]
    [InlineData("TopTexture", "currentTopTextureIndex", 3, false)]
    [InlineData("BottomTexture", "currentBottomTextureIndex", 3, false)]
    [InlineData("Model", "currentMeshModelIndex", 2, false)]
    [InlineData("Material", "currentMeshMaterialIndex", 2, false)]
    [InlineData("Material", "currentTerrainIndex", 2, true)]
    public void NextAndPreviousWrapAtBothEnds(string list, string indexField, int count, bool terrainMode)
    {
        UVFreeDemoController demo = Started();
        // In terrain mode the Material messages move currentTerrainIndex rather than
        // currentMeshMaterialIndex.
        if (terrainMode)
            demo.SendMessage("SwitchShaderTypeToTerrain");
        System.Reflection.FieldInfo index = typeof(UVFreeDemoController).GetField(indexField);

        demo.SendMessage("SwitchPrev" + list);
        Assert.Equal(count - 1, index.GetValue(demo));
        demo.SendMessage("SwitchNext" + list);
        Assert.Equal(0, index.GetValue(demo));
    }

    [Fact]
    public void TerrainPitchStaysWithin15And89()
    {
        UVFreeDemoController demo = Started();
        demo.SendMessage("SwitchShaderTypeToTerrain");

        // Dragging down raises the camera: 10000 pixels would add 100 degrees to the pitch of 20.
        Drag(demo, KeyCode.Mouse0, 0f, -10000f);
        // The expected position is an offset of 75 units behind the pivot, rotated by the clamped
        // pitch.
        Near(Quaternion.Euler(89f, 0f, 0f) * new Vector3(0f, 0f, -75f), demo.terrainCamera.transform.position);

        // At 0.01 degrees per pixel, dragging up takes 200 degrees off 89, which is clamped to 15.
        Drag(demo, KeyCode.Mouse0, 0f, 20000f);
        Near(Quaternion.Euler(15f, 0f, 0f) * new Vector3(0f, 0f, -75f), demo.terrainCamera.transform.position);
    }

    [Fact]
    public void DragBegunOverTheGuiIsIgnoredForItsWholeLength()
    {
        UVFreeDemoController demo = Started();

        // The GUI check is made when the press begins, so clearing the flag mid-drag must not
        // start rotating.
        EventSystem.current.pointerOverGameObject = true;
        Input.Press(KeyCode.Mouse0);
        Frames(demo);
        EventSystem.current.pointerOverGameObject = false;
        Input.mousePosition += new Vector3(100f, 0f, 0f);
        Frames(demo);
        Input.Release(KeyCode.Mouse0);
        Near(Vector3.forward, demo.modelsWrapper.rotation * Vector3.forward);

        // A fresh drag of 100 pixels turns the models by -10 degrees of yaw.
        Drag(demo, KeyCode.Mouse0, 100f, 0f);
        Near(Quaternion.Euler(0f, -10f, 0f) * Vector3.forward, demo.modelsWrapper.rotation * Vector3.forward);
    }

    [Fact]
    public void LegacyMaterialTakesDiffuseLegacyWhereTheSampleHasOne()
    {
        UVFreeDemoController demo = Started();
        demo.SendMessage("SwitchNextMaterial");

        Assert.Same(demo.textures[0].diffuseLegacy, Shared(demo).GetTexture("_MainTex"));
        demo.SendMessage("SwitchNextTexture");
        // Texture 1 is expected to give its plain diffuse texture under the same material.
        Assert.Same(demo.textures[1].diffuse, Shared(demo).GetTexture("_MainTex"));
    }

    [Fact]
    public void EmissionScaleIsFoldedIntoTheColourOnlyWithoutAnEmissionMultiplier()
    {
        UVFreeDemoController demo = Started();

        Assert.Equal(0.5f, Shared(demo).GetColor("_EmissionColor").r);
        Assert.Equal(2f, Shared(demo).GetFloat("_EmissionMultiplier"));

        demo.SendMessage("SwitchNextMaterial");
        // On a material without an emission multiplier, the red channel doubles from 0.5 to 1.
        Assert.Equal(1f, Shared(demo).GetColor("_EmissionColor").r);
    }

    [Fact]
    public void TopAndBottomRowsHiddenForAMaterialWithoutTheirMultipliers()
    {
        UVFreeDemoController demo = Started();

        demo.SendMessage("SwitchNextMaterial");
        Assert.False(demo.uiTopTexture.gameObject.activeSelf);
        Assert.False(demo.uiBottomTexture.gameObject.activeSelf);
        Assert.True(demo.uiMainTexture.gameObject.activeSelf);
    }
}
