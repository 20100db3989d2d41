/*
 * Drives an interactive shader demo that switches between a mesh mode and a terrain mode and
 * rebuilds the scene from a handful of index, toggle and strength fields. Public methods, wired to
 * UI buttons and sliders, change those fields and then call RefreshAll, which re-derives camera,
 * GUI, material, terrain, reflection probe and ground state from them. Each frame Update reads
 * mouse and keyboard input, re-syncs the GUI, repositions the camera and light, and in terrain
 * mode also moves the lanterns and applies fog. RefreshMaterial writes the selected main, top and
 * bottom textures into the selected material in place and then assigns that material to every mesh
 * model.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class UVFreeDemoController : MonoBehaviour 
{
    public enum ShaderType 
    {
        Terrain,
        Mesh,
    }

    public Camera meshCamera;
    public Camera terrainCamera;

    /// <summary>
    /// One pool of sample textures serves all three slots: the main, top and bottom indices below
    /// each pick an entry from it, so the same entry may be chosen more than once.
    /// </summary>
    public SampleTexture[] textures;
    public int currentMainTextureIndex;
    public int currentTopTextureIndex;
    public int currentBottomTextureIndex;

    public Material[] meshMaterials;
    public int currentMeshMaterialIndex;

    public MeshRenderer[] meshModels;
    public int currentMeshModelIndex;

    public Terrain[] terrains;
    public int currentTerrainIndex;

    public ShaderType shaderType;

    public LabelButtonGroupController uiShaderType;
    public LabelButtonGroupController uiShader;
    public LabelButtonGroupController uiTriplanarSpace;
    public LabelButtonGroupController uiMainTexture;
    public LabelButtonGroupController uiTopTexture;
    public LabelButtonGroupController uiBottomTexture;
    public LabelButtonGroupController uiModel;

    public Transform modelsWrapper;

    public float topStrength = 1f;
    public float bottomStrength = 1f;

    public Space triplanarSpace = Space.Self;

    public Vector3 localLightPosition;
    public Transform lightTransform;

    /// <summary>
    /// World-space points that the lanterns cycle through; Start sends lantern i toward waypoint i
    /// first, so this array needs at least as many entries as there are lanterns.
    /// </summary>
    public Vector3[] lanternWaypoints;
    public Transform[] lanterns;

    public float lanternSpeed = 10f;

    /// <summary>
    /// Per-lantern index of the waypoint it is currently heading to, parallel to lanterns.
    /// </summary>
    private int[] lanternWaypointIndex;

    /// <summary>
    /// Set by UpdateCamera to whichever camera is active; UpdateLightPosition depends on it, so
    /// UpdateCamera must run before that method.
    /// </summary>
    private Camera currentCamera;

    private Vector3 lastMousePosition;

    public float rotationSpeed = 0.1f;

    /// <summary>
    /// Euler angles for the terrain camera's orbit around the world origin; x is the pitch (kept in
    /// 15..89 degrees) and y is the yaw.
    /// </summary>
    private Vector3 terrainRotation = new Vector3(20f, 0f, 0f);

    public Slider zoomSlider;
    public GameObject zoomPanel;
    public GameObject instructionsPanelModel;
    public GameObject instructionsPanelTerrain;

    public float terrainDistance = 75f;

    /// <summary>
    /// Distance multiplier for the terrain camera, kept in 0.5..1.5 by the scroll wheel; smaller
    /// values move the camera closer.
    /// </summary>
    public float camZoom = 1f;

    public ReflectionProbe[] reflectionProbes;

    public Button reflectionProbeButton;
    public Text reflectionProbeButtonText;
    public GameObject modelEnvironmentOptionsPanel;

    public Button groundToggleButton;
    public Text groundToggleButtonText;
    public GameObject ground;

    public Sprite buttonOnBackground;
    public Sprite buttonOffBackground;

    public Color buttonOnTextColor;
    public Color buttonOffTextColor;

    public Canvas mainCanvas;

    public Slider fogSlider;

    /// <summary>
    /// Records whether the last mouse press landed on UI, so dragging a slider does not also rotate
    /// the models, terrain or light.
    /// </summary>
    private bool dragStartedOnGUI;

    private bool reflectionProbesOn = true;
    private bool groundOn = true;

    public float fog = 0.01f;

    public Material[] extraMaterials;

    void Start() 
    {
        // Seeding the last position stops the first frame's mouse delta from being measured from
        // the zero vector.
        lastMousePosition = Input.mousePosition;
        // RefreshAll also sets currentCamera, so the first UpdateLightPosition call has a camera
        // to use.
        RefreshAll();

        // init waypoint indices for each lantern
        lanternWaypointIndex = new int[lanterns.Length];
        for (int i = 0; i < lanterns.Length; i++)
        {
            lanternWaypointIndex[i] = i;
        }
    }

    void Update() 
    {
        // Input runs first so rotation and zoom changes from this frame reach the camera and light
        // within the same frame.
        HandleInputs();
        RefreshGUI();
        UpdateCamera();
        // Placed after UpdateCamera because the light position is derived from the current
        // camera's transform.
        UpdateLightPosition();

        if (shaderType == ShaderType.Terrain)
        {
            MoveLanterns();
            UpdateFog();
        }
    }

    void UpdateFog()
    {
        // Fog density is applied only from the terrain branch of Update; the slider callback just
        // stores the value in the fog field.
        RenderSettings.fogDensity = fog;
    }

    /// <summary>
    /// Continuously move lanterns from one waypoint to the next at the same speed.
    /// </summary>
    void MoveLanterns()
    {
        for (int i = 0; i < lanterns.Length; i++)
        {
            Vector3 waypoint = lanternWaypoints[lanternWaypointIndex[i]];

            Transform lantern = lanterns[i];

            // once close enough to waypoint, move onto next one
            if (Vector3.Distance(waypoint, lantern.position) < 1f)
            {
                // Wraps to the first waypoint after the last, e.g. with 4 waypoints index 3
                // becomes (3 + 1) % 4 = 0, so each lantern loops forever.
                lanternWaypointIndex[i] = (lanternWaypointIndex[i] + 1) % lanternWaypoints.Length;
                // Retargeting right away keeps the lantern moving this frame instead of stalling
                // on the waypoint it has just reached.
                waypoint = lanternWaypoints[lanternWaypointIndex[i]];
            }

            // MoveTowards never overshoots, so a lantern stops exactly on a waypoint when the
            // remaining distance is shorter than one frame's step.
            lantern.position = Vector3.MoveTowards(lantern.position, waypoint, lanternSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Every state change funnels through here; each step checks the current shader type itself, so
    /// the call order only matters for UpdateCamera setting currentCamera.
    /// </summary>
    void RefreshAll() 
    {
        UpdateCamera();
        RefreshGUI();
        RefreshMaterial();
        RefreshTerrain();
        UpdateReflectionProbes();
        UpdateGround();
    }

    void UpdateLightPosition()
    {
        // Treats localLightPosition as an offset in the active camera's local space, so the light
        // keeps the same spot relative to the view as the camera moves.
        lightTransform.position = currentCamera.transform.localToWorldMatrix.MultiplyPoint(localLightPosition);
        lightTransform.GetChild(0).gameObject.SetActive(true);
        lightTransform.GetChild(1).gameObject.SetActive(true);
    }

    public void UpdateZoom(float zoom)
    {
        // Maps slider 0..1 onto camZoom 1.5..0.5 in reverse, e.g. 0.25 gives 1.25, so dragging the
        // slider right brings the camera closer.
        camZoom = Mathf.Lerp(1.5f, 0.5f, zoom);
    }

    public void UpdateFog(float value)
    {
        fog = value;
    }

    void HandleInputs() 
    {
        // quit application
        if (Input.GetKey(KeyCode.Escape)) 
        {
            Application.Quit();
        }

        // zooming
        if (shaderType == ShaderType.Terrain)
        {
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            // A scroll value of 1 lowers camZoom by 0.1; scrolling forward zooms in, and the clamp
            // holds camZoom to the range the slider can show.
            camZoom -= scroll * 0.1f;
            camZoom = Mathf.Clamp(camZoom, 0.5f, 1.5f);
        }

        // remember if mouse drag originated in GUI
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            // Updated only when a button goes down, so the flag lasts through the whole drag that
            // follows, until the next press.
            dragStartedOnGUI = EventSystem.current.IsPointerOverGameObject();
        }

        // mouse position change since last frame
        Vector3 mousePosition = Input.mousePosition;
        // Scaled pixel delta; with rotationSpeed 0.1, moving the mouse 50 pixels to the right
        // gives delta.x = 5.
        Vector3 delta = (mousePosition - lastMousePosition) * rotationSpeed;

        // Shift turns a left drag into a light drag, so both checks below exclude shift for model
        // and terrain rotation.
        bool shiftHeld = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

        // on left mouse button drag, move asset(s)
        if (!dragStartedOnGUI)
        {
            if (shaderType == ShaderType.Mesh)
            {
                if (Input.GetMouseButton(0) && !shiftHeld)
                {
                    // Yaw and pitch are applied about world axes, so dragging keeps the same
                    // screen direction no matter how the models are already turned.
                    modelsWrapper.Rotate(0f, -delta.x, 0f, Space.World);
                    modelsWrapper.Rotate(delta.y, 0f, 0f, Space.World);
                }
            }
            else
            { // on left mouse button drag, rotate terrain
                if (Input.GetMouseButton(0) && !shiftHeld)
                {
                    // Here the delta is scaled by rotationSpeed a second time; with 0.1, a 50
                    // pixel drag changes the yaw by 0.5 degrees.
                    terrainRotation.y += delta.x * rotationSpeed;
                    terrainRotation.x -= delta.y * rotationSpeed;
                }

                // clamp terrain angles
                ClampTerrainRotation();
            }

            // Because && binds tighter than ||, this reads as right button, or left button with
            // shift.
            if (Input.GetMouseButton(1) || Input.GetMouseButton(0) && shiftHeld)
            {
                lightTransform.Rotate(0f, -delta.x, 0f, Space.World);
                lightTransform.Rotate(delta.y, 0f, 0f, Space.World);
            }
        }
        
        // Updated on every frame, with or without a drag, so the next delta covers one frame only
        // and a new drag starts without a jump.
        lastMousePosition = mousePosition;

        // on p, toggle canvas
        if (Input.GetKeyDown(KeyCode.P))
        {
            mainCanvas.gameObject.SetActive(!mainCanvas.gameObject.activeSelf);
            // Pausing goes with hiding the canvas: a time scale of 0 freezes lantern movement,
            // which is scaled by Time.deltaTime, and pressing P again restores 1.
            Time.timeScale = Time.timeScale == 0f ? 1f : 0f;
        }
    }

    /// <summary>
    /// Wraps the angle by a single turn before clamping, e.g. 370 becomes 10, and for the pitch
    /// limits that is then raised to 15.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    void ClampTerrainRotation()
    {
        terrainRotation.x = ClampAngle(terrainRotation.x, 15, 89f);
        terrainRotation.y = ClampAngle(terrainRotation.y, -360, 360);
    }

    /// <summary>
    /// Yielding 0 resumes on the next frame, so the material is rebuilt one frame after the
    /// coroutine starts.
    /// </summary>
    IEnumerator RefreshMaterialCoroutine()
    {
        yield return 0;
        RefreshMaterial();
    }

    void RefreshTerrain()
    {
        if (shaderType == ShaderType.Mesh)
            return;

        // Exactly one terrain stays active, the one at currentTerrainIndex; in mesh mode the
        // terrains keep their last state.
        for (int i = 0; i < terrains.Length; i++)
            terrains[i].gameObject.SetActive(i == currentTerrainIndex);
    }

    void RefreshMaterial() 
    {
        // Materials are set up only in mesh mode.
        if (shaderType == ShaderType.Terrain)
            return;

        // The material asset is edited in place, so these changes persist on the shared material
        // and reach every renderer that uses it.
        Material mat = meshMaterials[currentMeshMaterialIndex];
 
        // The local-space keyword is set only when triplanarSpace is Self; choosing World disables
        // it.
        SetKeyword(mat, "_UVFREE_LOCAL", triplanarSpace == Space.Self);

        SampleTexture mainTag = textures[currentMainTextureIndex];

        SampleTexture topTag = textures[currentTopTextureIndex]; 
        SampleTexture bottomTag = textures[currentBottomTextureIndex]; 

        // Materials whose name contains "legacy" in any letter case prefer each sample's
        // diffuseLegacy texture and fall back to diffuse when it is null.
        bool legacyShader = mat.name.ToLower().Contains("legacy");

        // Each property is guarded by HasProperty, so one routine can serve several shader
        // variants that expose different subsets of properties.
        if (mat.HasProperty("_Color"))
            mat.SetColor("_Color", mainTag.diffuseColor);

        if (mat.HasProperty("_MainTex"))
        {
            if (legacyShader && mainTag.diffuseLegacy != null)
            {
                mat.SetTexture("_MainTex", mainTag.diffuseLegacy);
            }
            else
            {
                mat.SetTexture("_MainTex", mainTag.diffuse);
            }
        }

        if (mat.HasProperty("_VertexColorStrength"))
            SetKeyword(mat, "_UVFREE_VERTEX_COLOR", true);

        if (mat.HasProperty("_Metallic"))
            mat.SetFloat("_Metallic", mainTag.metallic);

        if (mat.HasProperty("_Glossiness"))
            mat.SetFloat("_Glossiness", mainTag.smoothness);

        if (mat.HasProperty("_MetallicGlossMap")) {
            mat.SetTexture("_MetallicGlossMap", mainTag.metallicGloss);
            // The float flag tells the shader whether a map is present: a null metallicGloss
            // texture writes 0 and any texture writes 1.
            mat.SetFloat("_UsingMetallicGlossMap", mainTag.metallicGloss == null ? 0f : 1f);
            SetKeyword(mat, "_METALLICGLOSSMAP", true);
        }

        if (mat.HasProperty("_SpecColor"))
            mat.SetColor("_SpecColor", mainTag.specularColor);

        if (mat.HasProperty("_Shininess"))
            mat.SetFloat("_Shininess", mainTag.shininess);

        if (mat.HasProperty("_SpecGlossMap")) {
            mat.SetTexture("_SpecGlossMap", mainTag.specularSmoothness);
            mat.SetFloat("_UsingSpecGlossMap", mainTag.specularSmoothness == null ? 0 : 1);
            SetKeyword(mat, "_SPECGLOSSMAP", true);
        }

        if (mat.HasProperty("_BumpMap"))
        {
            mat.SetTexture("_BumpMap", mainTag.bumpMap);
            SetKeyword(mat, "_UVFREE_BUMPED", true);
        }

        if (mat.HasProperty("_BumpScale"))
            mat.SetFloat("_BumpScale", mainTag.bumpStrength);

        if (mat.HasProperty("_OcclusionMap"))
        {
            mat.SetTexture("_OcclusionMap", mainTag.occlusionMap);
            mat.SetFloat("_OcclusionStrength", mainTag.occlusionStrength);
            SetKeyword(mat, "_OCCLUSION", true);
        }

        // The presence of _HeightMap decides whether the parallax map, strength and keyword are
        // written.
        if (mat.HasProperty("_HeightMap"))
        {
            mat.SetTexture("_ParallaxMap", mainTag.heightMap);
            mat.SetFloat("_Parallax", mainTag.heightStrength);
            SetKeyword(mat, "_PARALLAXMAP", true);
        }

        if (mat.HasProperty("_RimMultiplier"))
        {
            mat.SetFloat("_RimMultiplier", mainTag.rimStrength);
            mat.SetColor("_RimColor", mainTag.rimColor);
            mat.SetFloat("_RimPower", mainTag.rimPower);
            SetKeyword(mat, "_UVFREE_RIM", true);
        }

        if (mat.HasProperty("_TopMultiplier"))
            mat.SetFloat("_TopMultiplier", topStrength);

        if (mat.HasProperty("_BottomMultiplier"))
            mat.SetFloat("_BottomMultiplier", bottomStrength);
        // This keyword is enabled whatever the material exposes, as it sits outside the preceding
        // if.
        SetKeyword(mat, "_UVFREE_BOTTOM", true);

        if (mat.HasProperty("_EmissionMap"))
        {
            mat.SetTexture("_EmissionMap", mainTag.emissionMap);
            SetKeyword(mat, "_EMISSION", true);
        }


        if (mat.HasProperty("_EmissionMultiplier"))
        {
            mat.SetFloat("_EmissionMultiplier", mainTag.emissionScale);
        }
        // Shaders that expose a separate multiplier get the raw color, while others get the scale
        // baked in; e.g. scale 2 with color (0.5, 0.2, 0, 1) yields (1, 0.4, 0, 2), since
        // multiplying a Color by a float also scales alpha.
        if (mat.HasProperty("_EmissionColor"))
        {
            if (mat.HasProperty("_EmissionMultiplier"))
            {
                mat.SetColor("_EmissionColor", mainTag.emissionColor);
            }
            else
            {
                mat.SetColor("_EmissionColor", mainTag.emissionScale * mainTag.emissionColor);
            }
        }

        // The whole top block is gated on _TopMultiplier, the same check RefreshGUI uses to decide
        // whether to show the top texture controls.
        if (mat.HasProperty("_TopMultiplier"))
        {
            mat.SetColor("_TopColor", topTag.diffuseColor);
            if (legacyShader && topTag.diffuseLegacy != null)
            {
                mat.SetTexture("_TopMainTex", topTag.diffuseLegacy);
            }
            else
            {
                mat.SetTexture("_TopMainTex", topTag.diffuse);
            }
            // Unlike the main block, top bump scale and bump map are written without their own
            // property checks.
            mat.SetFloat("_TopBumpScale", topTag.bumpStrength);
            mat.SetTexture("_TopBumpMap", topTag.bumpMap);
            if (mat.HasProperty("_TopMetallicGlossMap")) {
                mat.SetTexture("_TopMetallicGlossMap", topTag.metallicGloss);
                mat.SetFloat("_TopUsingMetallicGlossMap", topTag.metallicGloss == null ? 0f : 1f);
            }
            if (mat.HasProperty("_TopMetallic"))
                mat.SetFloat("_TopMetallic", topTag.metallic);
            if (mat.HasProperty("_TopSpecColor"))
                mat.SetColor("_TopSpecColor", topTag.specularColor);
            if (mat.HasProperty("_TopGlossiness"))
                mat.SetFloat("_TopGlossiness", topTag.smoothness);
            if (mat.HasProperty("_TopShininess"))
                mat.SetFloat("_TopShininess", topTag.shininess);
            if (mat.HasProperty("_TopSpecGlossMap")) {
                mat.SetTexture("_TopSpecGlossMap", topTag.specularSmoothness);
                mat.SetFloat("_TopUsingSpecGlossMap", topTag.specularSmoothness == null ? 0 : 1);
            }
            if (mat.HasProperty("_TopEmissionMap"))
                mat.SetTexture("_TopEmissionMap", topTag.emissionMap);

            // toggle top emission color/intensity 
            if (mat.HasProperty("_TopEmissionMultiplier")) {
                mat.SetFloat("_TopEmissionMultiplier", topTag.emissionScale);
            }
            if (mat.HasProperty("_TopEmissionColor")) {
                if (mat.HasProperty("_TopEmissionMultiplier")) {
                    mat.SetColor("_TopEmissionColor", topTag.emissionColor);
                }
                else {
                    mat.SetColor("_TopEmissionColor", topTag.emissionScale * topTag.emissionColor);
                }
            }
        }

        // Mirrors the top block for the bottom slot, gated on _BottomMultiplier.
        if (mat.HasProperty("_BottomMultiplier"))
        {
            mat.SetColor("_BottomColor", bottomTag.diffuseColor);
            if (legacyShader && bottomTag.diffuseLegacy != null)
            {
                mat.SetTexture("_BottomMainTex", bottomTag.diffuseLegacy);
            }
            else
            {
                mat.SetTexture("_BottomMainTex", bottomTag.diffuse);
            }
            mat.SetFloat("_BottomBumpScale", bottomTag.bumpStrength);
            mat.SetTexture("_BottomBumpMap", bottomTag.bumpMap);
            if (mat.HasProperty("_BottomMetallicGlossMap")) {
                mat.SetTexture("_BottomMetallicGlossMap", bottomTag.metallicGloss);
                mat.SetFloat("_BottomUsingMetallicGlossMap", bottomTag.metallicGloss == null ? 0f : 1f);
            }
            if (mat.HasProperty("_BottomMetallic"))
                mat.SetFloat("_BottomMetallic", bottomTag.metallic);
            if (mat.HasProperty("_BottomSpecColor"))
                mat.SetColor("_BottomSpecColor", bottomTag.specularColor);
            if (mat.HasProperty("_BottomGlossiness"))
                mat.SetFloat("_BottomGlossiness", bottomTag.smoothness);
            if (mat.HasProperty("_BottomShininess"))
                mat.SetFloat("_BottomShininess", bottomTag.shininess);
            if (mat.HasProperty("_BottomSpecGlossMap")) {
                mat.SetTexture("_BottomSpecGlossMap", bottomTag.specularSmoothness);
                mat.SetFloat("_BottomUsingSpecGlossMap", bottomTag.specularSmoothness == null ? 0 : 1);
            }
            if (mat.HasProperty("_BottomEmissionMap"))
                mat.SetTexture("_BottomEmissionMap", bottomTag.emissionMap);

            // toggle bottom emission color/intensity 
            if (mat.HasProperty("_BottomEmissionMultiplier")) {
                mat.SetFloat("_BottomEmissionMultiplier", bottomTag.emissionScale);
            }
            if (mat.HasProperty("_BottomEmissionColor")) {
                if (mat.HasProperty("_BottomEmissionMultiplier")) {
                    mat.SetColor("_BottomEmissionColor", bottomTag.emissionColor);
                }
                else {
                    mat.SetColor("_BottomEmissionColor", bottomTag.emissionScale * bottomTag.emissionColor);
                }
            }
        }

        for (int i = 0; i < meshModels.Length; i++)
        {
            // Every model shares the one material, but only the model at currentMeshModelIndex is
            // left active.
            meshModels[i].sharedMaterial = mat;
            meshModels[i].gameObject.SetActive(i == currentMeshModelIndex);
        }
    }

    void SetKeyword(Material m, string keyword, bool value) 
    {
        if (value) 
        {
            m.EnableKeyword(keyword);
        }
        else 
        {
            m.DisableKeyword(keyword);
        }
    }

    /// <summary>
    /// Called every frame from Update as well as from RefreshAll, so the widgets keep following the
    /// fields even when the fields change from input rather than from buttons.
    /// </summary>
    void RefreshGUI() 
    {
        if (shaderType == ShaderType.Terrain)
        {
            // Button 0 in the shader type group stands for terrain and button 1 for mesh.
            uiShaderType.SelectButton(0);

            uiTriplanarSpace.gameObject.SetActive(false);
            uiMainTexture.gameObject.SetActive(false);
            uiModel.gameObject.SetActive(false);
            uiTopTexture.gameObject.SetActive(false);
            uiBottomTexture.gameObject.SetActive(false);
            // In terrain mode the shader label shows the active terrain's name, because terrains
            // take the place of materials there.
            uiShader.labelText = terrains[currentTerrainIndex].name;

            zoomPanel.gameObject.SetActive(true);
            zoomSlider.gameObject.SetActive(true);
            instructionsPanelModel.SetActive(false);
            instructionsPanelTerrain.SetActive(true);
            modelEnvironmentOptionsPanel.SetActive(false);
        }
        else
        {
            uiShaderType.SelectButton(1);

            uiTriplanarSpace.gameObject.SetActive(true);
            uiMainTexture.gameObject.SetActive(true);
            uiModel.gameObject.SetActive(true);

            Material material = meshMaterials[currentMeshMaterialIndex];
            // Top and bottom controls appear only for materials that expose the matching
            // multiplier, in step with RefreshMaterial.
            uiTopTexture.gameObject.SetActive(material.HasProperty("_TopMultiplier"));
            uiBottomTexture.gameObject.SetActive(material.HasProperty ("_BottomMultiplier"));

            uiShader.labelText = meshMaterials[currentMeshMaterialIndex].name;

            zoomPanel.gameObject.SetActive(false);
            zoomSlider.gameObject.SetActive(false);
            instructionsPanelModel.SetActive(true);
            instructionsPanelTerrain.SetActive(false);
            modelEnvironmentOptionsPanel.SetActive(true);
            
        }

        

        // Button 0 stands for World and button 1 for Self; these labels are written even while
        // hidden, so all texture and model indices must stay valid in either mode.
        uiTriplanarSpace.SelectButton(triplanarSpace == Space.World ? 0 : 1);
        uiMainTexture.labelText = "Main Texture: " + textures[currentMainTextureIndex].name;
        uiTopTexture.labelText = "Top Texture: " + textures[currentTopTextureIndex].name;
        uiTopTexture.slider.value = topStrength;
        uiBottomTexture.labelText = "Bottom Texture: " + textures[currentBottomTextureIndex].name;
        uiBottomTexture.slider.value = bottomStrength;
        uiModel.labelText = "Model: " + meshModels[currentMeshModelIndex].name;

        // Inverse of UpdateZoom, e.g. camZoom 1.25 gives back 0.25, keeping the slider in step
        // with scroll-wheel zooming.
        zoomSlider.value = Mathf.InverseLerp(1.5f, 0.5f, camZoom);

        reflectionProbeButtonText.text = "REFLECTION PROBES: " + (reflectionProbesOn ? "ON" : "OFF");
        UpdateButton(reflectionProbeButton, reflectionProbeButtonText, reflectionProbesOn);

        groundToggleButtonText.text = "GROUND: " + (groundOn ? "ON" : "OFF");
        UpdateButton(groundToggleButton, groundToggleButtonText, groundOn);

        fogSlider.value = fog;
    }

    /// <summary>
    /// Marks a toggle button's state by swapping both the background sprite and the text color.
    /// </summary>
    void UpdateButton(Button button, Text buttonText, bool selected)
    {
        if(selected)
        {
            button.GetComponent<Image>().sprite = buttonOnBackground;
            buttonText.color = buttonOnTextColor;
        }    
        else
        {
            button.GetComponent<Image>().sprite = buttonOffBackground;
            buttonText.color = buttonOffTextColor;
        }
    }

    void UpdateGround() 
    {
        // The ground is shown only in mesh mode, and only when it is toggled on.
        ground.SetActive(groundOn && shaderType == ShaderType.Mesh);
    }

    void UpdateReflectionProbes() 
    {
        for (int i = 0; i < reflectionProbes.Length; i++) 
        {
            // Probes follow the same rule as the ground: enabled only in mesh mode with the toggle
            // on.
            reflectionProbes[i].gameObject.SetActive(reflectionProbesOn && shaderType == ShaderType.Mesh);
        }
    }

    void UpdateCamera() 
    {
        if (shaderType == ShaderType.Terrain)
        {
            meshCamera.gameObject.SetActive(false);
            terrainCamera.gameObject.SetActive(true);
            currentCamera = terrainCamera;

            Quaternion rot = Quaternion.Euler(terrainRotation);
            // Places the camera on a sphere around the origin; at the default distance of 75 the
            // radius runs from 37.5 at zoom 0.5 to 112.5 at zoom 1.5.
            Vector3 pos = rot * new Vector3(0f, 0f, -terrainDistance * camZoom);
            Transform camTransform = currentCamera.transform;
            camTransform.position = pos;
            // Looking along -pos points the camera back at the world origin, so the terrain stays
            // centered whatever the orbit angles.
            camTransform.rotation = Quaternion.LookRotation(-pos);
        }
        else
        {
            meshCamera.gameObject.SetActive(true);
            terrainCamera.gameObject.SetActive(false);
            currentCamera = meshCamera;
        }
    }

    public void ToggleReflectionProbes() 
    {
        reflectionProbesOn = !reflectionProbesOn;
        RefreshAll();
    }

    public void ToggleGround() 
    {
        groundOn = !groundOn;
        RefreshAll();
    }

    public void SwitchShaderTypeToMesh() 
    {
        shaderType = ShaderType.Mesh;
        // Resets any rotation left over from earlier drags, so mesh mode always starts from the
        // neutral orientation.
        modelsWrapper.rotation = Quaternion.identity;
        RefreshAll();
    }

    public void SwitchShaderTypeToTerrain() 
    {
        shaderType = ShaderType.Terrain;
        RefreshAll();
    }

    /// <summary>
    /// One set of next and previous buttons serves both modes, cycling materials in mesh mode and
    /// terrains in terrain mode.
    /// </summary>
    public void SwitchNextMaterial() 
    {
        if (shaderType == ShaderType.Mesh)
        {
            SwitchNextMeshMaterial();
        }
        else
        {
            SwitchNextTerrainMaterial();
        }

        RefreshAll();
    }

    public void SwitchPrevMaterial() 
    {
        if (shaderType == ShaderType.Mesh)
        {
            SwitchPrevMeshMaterial();
        }
        else
        {
            SwitchPrevTerrainMaterial();
        }

        RefreshAll();
    }

    public void SwitchTriplanarWorld() 
    {
        triplanarSpace = Space.World;
        RefreshAll();
    }

    public void SwitchTriplanarSelf() 
    {
        triplanarSpace = Space.Self;
        RefreshAll();
    }

    public void SwitchNextTexture() 
    {
        // Wraps past the end, e.g. with 3 textures index 2 becomes 3 and then 0; the matching
        // previous method wraps 0 to 2.
        currentMainTextureIndex++;
        if (currentMainTextureIndex >= textures.Length) {
            currentMainTextureIndex = 0;
        }
        RefreshAll();
    }

    public void SwitchPrevTexture() 
    {
        currentMainTextureIndex--;
        if (currentMainTextureIndex < 0) {
            currentMainTextureIndex = textures.Length - 1;
        }
        RefreshAll();
    }

    public void SwitchNextTopTexture() 
    {
        currentTopTextureIndex++;
        if (currentTopTextureIndex >= textures.Length) {
            currentTopTextureIndex = 0;
        }
        RefreshAll();
    }

    public void SwitchPrevTopTexture() 
    {
        currentTopTextureIndex--;
        if (currentTopTextureIndex < 0) {
            currentTopTextureIndex = textures.Length - 1;
        }
        RefreshAll();
    }

    public void SwitchNextBottomTexture() 
    {
        currentBottomTextureIndex++;
        if (currentBottomTextureIndex >= textures.Length) {
            currentBottomTextureIndex = 0;
        }
        RefreshAll();
    }

    public void SwitchPrevBottomTexture() 
    {
        currentBottomTextureIndex--;
        if (currentBottomTextureIndex < 0) {
            currentBottomTextureIndex = textures.Length - 1;
        }
        RefreshAll();
    }

    public void SwitchNextModel() 
    {
        currentMeshModelIndex++;
        if (currentMeshModelIndex >= meshModels.Length) {
            currentMeshModelIndex = 0;
        }
        RefreshAll();
    }

    public void SwitchPrevModel() 
    {
        currentMeshModelIndex--;
        if (currentMeshModelIndex < 0) {
            currentMeshModelIndex = meshModels.Length - 1;
        }
        RefreshAll();
    }

    /// <summary>
    /// Slider callback; the RefreshAll it triggers rewrites the material and sets the same slider
    /// to this value again.
    /// </summary>
    public void UpdateTopStrength(float value) 
    {
        topStrength = value;
        RefreshAll();
    }

    public void UpdateBottomStrength(float value) 
    {
        bottomStrength = value;
        RefreshAll();
    }
    /// <summary>
    /// The mesh and terrain cycling helpers change only the index; their public callers run
    /// RefreshAll afterwards.
    /// </summary>
    void SwitchNextMeshMaterial() 
    {
        currentMeshMaterialIndex++;
        if (currentMeshMaterialIndex >= meshMaterials.Length) 
        {
            currentMeshMaterialIndex = 0;
        }
    }

    void SwitchPrevMeshMaterial() 
    {
        currentMeshMaterialIndex--;
        if (currentMeshMaterialIndex < 0) 
        {
            currentMeshMaterialIndex = meshMaterials.Length - 1;
        }
    }

    
    void SwitchNextTerrainMaterial() 
    {
        currentTerrainIndex++;
        if (currentTerrainIndex >= terrains.Length) 
        {
            currentTerrainIndex = 0;
        }
    }

    void SwitchPrevTerrainMaterial() 
    {
        currentTerrainIndex--;
        if (currentTerrainIndex < 0) 
        {
            currentTerrainIndex = terrains.Length - 1;
        }
    }
}
