/*
 * Each test checks one job of the demo by driving the scene exactly as the host does:
 * DemoScene.Load, Start through SendMessage, UI methods through SendMessage, and time through
 * Program.Frame at 1/60 s a frame. Assertions read objects, materials and the engine's static
 * Time, RenderSettings and Application state after a known number of frames. Every test begins
 * with a fresh Load, which resets that static state, so no test depends on what an earlier one
 * did. The helpers run frames, perform a two-frame mouse drag and compare positions within a small
 * tolerance.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each job of shared/JOBS.md, on the host's scene, driven as the host drives it. The
// engine's state is static, so every test class shares one collection and none run at once.
[Collection("Engine")]
public class JobTests
{
    /// <summary>
    /// Load doesn't send Start, so every test that needs the started scene goes through here.
    /// </summary>
    internal static UVFreeDemoController Started()
    {
        UVFreeDemoController demo = DemoScene.Load();
        demo.SendMessage("Start");
        return demo;
    }

    internal static void Frames(UVFreeDemoController demo, int count = 1)
    {
        for (int i = 0; i < count; i++)
            Program.Frame(demo);
    }

    /// <summary>
    /// The first frame sees the button go down with the mouse still; the second sees the moved
    /// mouse. No frame runs after Release, so the next Press in a later Drag counts as a new press.
    /// </summary>
    internal static void Drag(UVFreeDemoController demo, KeyCode button, float dx, float dy)
    {
        Input.Press(button);
        Frames(demo);
        Input.mousePosition += new Vector3(dx, dy, 0f);
        Frames(demo);
        Input.Release(button);
    }

    internal static void Near(Vector3 expected, Vector3 actual)
    {
        // Rotations go through quaternions and matrices, so positions are compared within 0.01
        // rather than exactly.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
    }

    internal static Material Shared(UVFreeDemoController demo)
    {
        // Model 0's material is the one Start assigns. J8 expects model 1 to get the same instance
        // when it is shown.
        return demo.meshModels[0].sharedMaterial;
    }

    [Fact]
    public void J1_StartSetsCamerasLabelsMaterialAndSendsEachLanternToItsOwnWaypoint()
    {
        UVFreeDemoController demo = Started();

        Assert.True(demo.meshCamera.gameObject.activeSelf);
        Assert.False(demo.terrainCamera.gameObject.activeSelf);
        Assert.Equal("UVFree Standard", demo.uiShader.labelText);
        Assert.Equal("Main Texture: Rock", demo.uiMainTexture.labelText);
        Assert.Equal("Model: Sphere", demo.uiModel.labelText);
        Assert.Same(demo.meshMaterials[0], Shared(demo));
        Assert.Same(demo.textures[0].diffuse, Shared(demo).GetTexture("_MainTex"));
        Assert.False(demo.meshModels[1].gameObject.activeSelf);

        // Lanterns move only in terrain mode (J16), hence the switch first.
        demo.SendMessage("SwitchShaderTypeToTerrain");
        Frames(demo, 6);
        // B starts at (20, 5, -10) and heads for its own waypoint (20, 5, 0). Six frames of 1/60 s
        // moving it 1 unit along z implies 10 units a second; heading for waypoint 0 would have
        // moved it off x = 20.
        Near(new Vector3(20f, 5f, -9f), demo.lanterns[1].position);
    }

    [Fact]
    public void J2_ModeSwitchesCameraPanelsAndResetsModelRotation()
    {
        UVFreeDemoController demo = Started();

        demo.SendMessage("SwitchShaderTypeToTerrain");
        Assert.True(demo.terrainCamera.gameObject.activeSelf);
        Assert.True(demo.zoomPanel.activeSelf);
        Assert.True(demo.instructionsPanelTerrain.activeSelf);
        Assert.False(demo.uiShaderType.buttons[0].interactable);

        // Turning the wrapper 45 degrees and switching back to mesh mode must undo the turn, so
        // forward maps to forward again.
        demo.modelsWrapper.Rotate(0f, 45f, 0f, Space.World);
        demo.SendMessage("SwitchShaderTypeToMesh");
        Assert.True(demo.meshCamera.gameObject.activeSelf);
        Assert.True(demo.instructionsPanelModel.activeSelf);
        Assert.True(demo.modelEnvironmentOptionsPanel.activeSelf);
        Near(Vector3.forward, demo.modelsWrapper.rotation * Vector3.forward);
    }

    [Fact]
    public void J3_NextMaterialSwitchesMeshMaterialOrTerrainByMode()
    {
        UVFreeDemoController demo = Started();

        // In mesh mode this steps the mesh material from index 0 to 1. In terrain mode the same
        // call steps the shown terrain instead, and the shader row's label names it.
        demo.SendMessage("SwitchNextMaterial");
        Assert.Same(demo.meshMaterials[1], Shared(demo));
        Assert.Equal("UVFree Legacy Specular", demo.uiShader.labelText);

        demo.SendMessage("SwitchShaderTypeToTerrain");
        demo.SendMessage("SwitchNextMaterial");
        Assert.False(demo.terrains[0].gameObject.activeSelf);
        Assert.True(demo.terrains[1].gameObject.activeSelf);
        Assert.Equal("Alpine Terrain", demo.uiShader.labelText);
    }

    [Fact]
    public void J4_TriplanarSpaceSetsKeywordAndChosenButton()
    {
        UVFreeDemoController demo = Started();

        demo.SendMessage("SwitchTriplanarWorld");
        Assert.False(Shared(demo).IsKeywordEnabled("_UVFREE_LOCAL"));
        Assert.False(demo.uiTriplanarSpace.buttons[0].interactable);
        Assert.True(demo.uiTriplanarSpace.buttons[1].interactable);

        demo.SendMessage("SwitchTriplanarSelf");
        Assert.True(Shared(demo).IsKeywordEnabled("_UVFREE_LOCAL"));
        Assert.False(demo.uiTriplanarSpace.buttons[1].interactable);
    }

    [Fact]
    public void J5_MainTextureGoesOntoTheMaterial()
    {
        UVFreeDemoController demo = Started();
        SampleTexture grass = demo.textures[1];

        // Next from rock (index 0) gives grass (index 1). Grass has no metallic-gloss map, so the
        // material's _UsingMetallicGlossMap is expected to be 0.
        demo.SendMessage("SwitchNextTexture");
        Material material = Shared(demo);
        Assert.Same(grass.diffuse, material.GetTexture("_MainTex"));
        Assert.Equal(grass.diffuseColor, material.GetColor("_Color"));
        Assert.Equal(0f, material.GetFloat("_UsingMetallicGlossMap"));
        Assert.Equal("Main Texture: Grass", demo.uiMainTexture.labelText);
    }

    [Fact]
    public void J6_TopTextureGoesOntoTheTopProperties()
    {
        UVFreeDemoController demo = Started();
        SampleTexture grass = demo.textures[1];

        demo.SendMessage("SwitchNextTopTexture");
        Assert.Same(grass.diffuse, Shared(demo).GetTexture("_TopMainTex"));
        Assert.Equal(grass.diffuseColor, Shared(demo).GetColor("_TopColor"));
        Assert.Null(Shared(demo).GetTexture("_TopMetallicGlossMap"));
        Assert.Equal("Top Texture: Grass", demo.uiTopTexture.labelText);
        Assert.True(demo.uiTopTexture.gameObject.activeSelf);
    }

    [Fact]
    public void J7_BottomTextureGoesOntoTheBottomProperties()
    {
        UVFreeDemoController demo = Started();
        SampleTexture sand = demo.textures[2];

        // Previous from index 0 wraps to the last sample, sand at index 2. Unlike grass, sand has
        // a metallic-gloss map, so the bottom map is expected to be set.
        demo.SendMessage("SwitchPrevBottomTexture");
        Assert.Same(sand.diffuse, Shared(demo).GetTexture("_BottomMainTex"));
        Assert.Same(sand.metallicGloss, Shared(demo).GetTexture("_BottomMetallicGlossMap"));
        Assert.Equal("Bottom Texture: Sand", demo.uiBottomTexture.labelText);
        Assert.True(demo.uiBottomTexture.gameObject.activeSelf);
    }

    [Fact]
    public void J8_NextModelShowsOnlyThatModelWithTheSharedMaterial()
    {
        UVFreeDemoController demo = Started();

        // Only the new model is shown, and it takes model 0's shared material, so a material
        // change reaches whichever model is visible.
        demo.SendMessage("SwitchNextModel");
        Assert.False(demo.meshModels[0].gameObject.activeSelf);
        Assert.True(demo.meshModels[1].gameObject.activeSelf);
        Assert.Same(Shared(demo), demo.meshModels[1].sharedMaterial);
        Assert.Equal("Model: Rock Pile", demo.uiModel.labelText);
    }

    [Fact]
    public void J9_StrengthSlidersSetTheMultipliers()
    {
        UVFreeDemoController demo = Started();

        // The slider value is copied onto the material and also into the row's slider.
        demo.SendMessage("UpdateTopStrength", 0.3f);
        demo.SendMessage("UpdateBottomStrength", 0.7f);
        Assert.Equal(0.3f, Shared(demo).GetFloat("_TopMultiplier"));
        Assert.Equal(0.7f, Shared(demo).GetFloat("_BottomMultiplier"));
        Assert.Equal(0.3f, demo.uiTopTexture.slider.value);
    }

    [Fact]
    public void J10_ZoomSliderAndScrollWheelMoveTheTerrainCamera()
    {
        UVFreeDemoController demo = Started();
        demo.SendMessage("SwitchShaderTypeToTerrain");
        float Distance() => Vector3.Distance(new Vector3(0f, 0f, 0f), demo.terrainCamera.transform.position);

        demo.SendMessage("UpdateZoom", 0f);
        Frames(demo);
        // Camera distance runs linearly from 112.5 at zoom 0 to 37.5 at zoom 1.
        Assert.Equal(112.5f, Distance(), 3);
        Assert.Equal(0f, demo.zoomSlider.value);

        Input.Scroll(2f);
        Frames(demo);
        Assert.Equal(97.5f, Distance(), 3);
        // A scroll of 2 raises the zoom by 0.2, so 0.1 per scroll unit, and the distance becomes
        // 112.5 - 75 × 0.2 = 97.5.
        Assert.Equal(0.2f, demo.zoomSlider.value, 3);

        Input.Scroll(100f);
        Frames(demo);
        // A scroll of 100 would add 10, but the zoom is clamped at 1, giving the nearest distance
        // of 37.5.
        Assert.Equal(37.5f, Distance(), 3);
        Assert.Equal(1f, demo.zoomSlider.value);
    }

    [Fact]
    public void J11_FogIsAppliedEachFrameInTerrainMode()
    {
        UVFreeDemoController demo = Started();

        demo.SendMessage("UpdateFog", 0.05f);
        Frames(demo);
        // In mesh mode the fog slider keeps its value but fog density stays 0.
        Assert.Equal(0f, RenderSettings.fogDensity);
        Assert.Equal(0.05f, demo.fogSlider.value);

        demo.SendMessage("SwitchShaderTypeToTerrain");
        Frames(demo);
        // No new fog call is made; the stored slider value is applied on the first terrain frame.
        Assert.Equal(0.05f, RenderSettings.fogDensity);
    }

    [Fact]
    public void J12_ReflectionProbesToggleAndShowOnlyInMeshMode()
    {
        UVFreeDemoController demo = Started();

        // Probes start on, so the first toggle turns them off, with the off sprite, text colour
        // and "OFF" label.
        demo.SendMessage("ToggleReflectionProbes");
        Assert.False(demo.reflectionProbes[1].gameObject.activeSelf);
        Assert.Equal("REFLECTION PROBES: OFF", demo.reflectionProbeButtonText.text);
        Assert.Same(demo.buttonOffBackground, demo.reflectionProbeButton.GetComponent<Image>().sprite);
        Assert.Equal(demo.buttonOffTextColor, demo.reflectionProbeButtonText.color);

        demo.SendMessage("ToggleReflectionProbes");
        Assert.True(demo.reflectionProbes[1].gameObject.activeSelf);
        Assert.Same(demo.buttonOnBackground, demo.reflectionProbeButton.GetComponent<Image>().sprite);

        demo.SendMessage("SwitchShaderTypeToTerrain");
        // Terrain mode hides the probes even though the toggle left them on.
        Assert.False(demo.reflectionProbes[0].gameObject.activeSelf);
    }

    [Fact]
    public void J13_GroundTogglesAndShowsOnlyInMeshMode()
    {
        UVFreeDemoController demo = Started();

        demo.SendMessage("ToggleGround");
        Assert.False(demo.ground.activeSelf);
        Assert.Equal("GROUND: OFF", demo.groundToggleButtonText.text);
        Assert.Same(demo.buttonOffBackground, demo.groundToggleButton.GetComponent<Image>().sprite);
        Assert.Equal(demo.buttonOffTextColor, demo.groundToggleButtonText.color);

        demo.SendMessage("ToggleGround");
        Assert.True(demo.ground.activeSelf);

        demo.SendMessage("SwitchShaderTypeToTerrain");
        // As with the probes, terrain mode hides the ground whatever its toggle.
        Assert.False(demo.ground.activeSelf);
    }

    [Fact]
    public void J14_DraggingTurnsModelsTerrainCameraOrLight()
    {
        UVFreeDemoController demo = Started();

        // 100 pixels at 0.1 degrees a pixel: a 10 degree turn.
        Drag(demo, KeyCode.Mouse0, 100f, 0f);
        // Dragging 100 pixels to the right turns the models to a yaw of -10 degrees.
        Near(Quaternion.Euler(0f, -10f, 0f) * Vector3.forward, demo.modelsWrapper.rotation * Vector3.forward);

        // Right-button drag turns the light instead, by the same -10 degrees.
        Drag(demo, KeyCode.Mouse1, 100f, 0f);
        Near(Quaternion.Euler(0f, -10f, 0f) * Vector3.forward, demo.lightTransform.rotation * Vector3.forward);

        Input.Press(KeyCode.LeftShift);
        Drag(demo, KeyCode.Mouse0, 100f, 0f);
        Input.Release(KeyCode.LeftShift);
        // With Shift held, the left button turns the light as well: two -10 degree drags make -20,
        // while the models keep their -10.
        Near(Quaternion.Euler(0f, -20f, 0f) * Vector3.forward, demo.lightTransform.rotation * Vector3.forward);
        Near(Quaternion.Euler(0f, -10f, 0f) * Vector3.forward, demo.modelsWrapper.rotation * Vector3.forward);

        // On the terrain the drag is scaled twice: 1000 pixels turn the orbit 10 degrees.
        demo.SendMessage("SwitchShaderTypeToTerrain");
        Drag(demo, KeyCode.Mouse0, 1000f, 0f);
        // The expected camera sits on a 75-unit orbit pitched 20 degrees, and the drag has set the
        // yaw to 10 degrees.
        Near(Quaternion.Euler(20f, 10f, 0f) * new Vector3(0f, 0f, -75f), demo.terrainCamera.transform.position);
    }

    [Fact]
    public void J15_LightFollowsTheActiveCameraWithItsChildrenOn()
    {
        UVFreeDemoController demo = Started();

        Frames(demo);
        // The mesh camera at (0, 1, -10) is unrotated, so the light sits at (0, 1, -10) + (5, 10,
        // 0) = (5, 11, -10).
        Near(new Vector3(5f, 11f, -10f), demo.lightTransform.position);
        Assert.True(demo.lightTransform.GetChild(0).gameObject.activeSelf);
        Assert.True(demo.lightTransform.GetChild(1).gameObject.activeSelf);

        demo.SendMessage("SwitchShaderTypeToTerrain");
        Frames(demo);
        Transform camera = demo.terrainCamera.transform;
        // In terrain mode the offset is turned by the terrain camera's rotation before it is
        // added.
        Near(camera.position + camera.rotation * demo.localLightPosition, demo.lightTransform.position);
    }

    [Fact]
    public void J16_LanternsLoopAlongTheWaypointsInTerrainMode()
    {
        UVFreeDemoController demo = Started();
        // At 600 units a second and 1/60 s a frame, a lantern moves 10 units each frame.
        demo.lanternSpeed = 600f;

        Frames(demo);
        // One frame in mesh mode leaves lantern A at its start.
        Near(new Vector3(-10f, 5f, 0f), demo.lanterns[0].position);

        demo.SendMessage("SwitchShaderTypeToTerrain");
        // Lantern A takes 1 frame to its first waypoint (10 units away), 2 frames on to (20, 5, 0)
        // and 2 more to (20, 5, 20): 5 frames in all.
        Frames(demo, 5);
        Near(demo.lanternWaypoints[2], demo.lanterns[0].position);
        // Past the last waypoint, back to the first, then on to the second.
        Frames(demo, 4);
        // Back to (0, 5, 0) is about 28.3 units, which takes 3 frames; the last step of 8.3 stops
        // on the waypoint with nothing carried over. The fourth frame then moves 10 units toward
        // (20, 5, 0), reaching (10, 5, 0).
        Near(new Vector3(10f, 5f, 0f), demo.lanterns[0].position);
    }

    [Fact]
    public void J17_PHidesTheCanvasAndPausesTime()
    {
        UVFreeDemoController demo = Started();
        demo.SendMessage("SwitchShaderTypeToTerrain");

        Input.Press(KeyCode.P);
        Frames(demo);
        // The position is read after the pausing frame. With the time scale at 0, deltaTime is 0,
        // so the next 10 frames must leave it unchanged.
        Vector3 stopped = demo.lanterns[0].position;
        Frames(demo, 10);
        Assert.False(demo.mainCanvas.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(stopped, demo.lanterns[0].position);

        // Press marks a key down only if it isn't already held, so P is released first for the
        // second press to count.
        Input.Release(KeyCode.P);
        Input.Press(KeyCode.P);
        Frames(demo);
        Assert.True(demo.mainCanvas.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J18_EscapeQuits()
    {
        UVFreeDemoController demo = Started();

        Input.Press(KeyCode.Escape);
        Frames(demo);
        // Only the flag is checked; the stub's Application.Quit just sets quitRequested.
        Assert.True(Application.quitRequested);
    }
}
