/*
 * Holds the camera singleton, set in Start, and drives two blends in FixedUpdate: field-of-view
 * easing and a sepia transition. The sepia start moves deferred shading, the skybox, SSR and
 * volumetrics onto the item camera, and ChangeSettings moves them back after the fade-out.
 * EnabledFPC turns the first-person controller on or off; turning it off also eases the field of
 * view toward 60 or a given value.
 */
using UnityEngine;
using SmartFPController;
using BeautifyEffect;

public class CameraControll : MonoBehaviour {

    public static CameraControll _instance;

    public Camera mainCamera;
    public Camera itemCamera;
    public Beautify beautify;
    public LayerMask mainCamMask;
    public LayerMask currentItemCamMask;
    public Camera mainCam;
    public Camera currentItemMask;
    public SSREffect ssrMainCam;
    public SSREffect ssrCurrentCam;
    public HxVolumetricCamera hxVolumetricCMainCam;
    public HxVolumetricCamera hxVolumetricCCurrentCam;
    public FirstPersonController fpc;

    private SmartInputManager inputManager;

    /// <summary>
    /// Sepia blend length in seconds. The blend stops at 5% of it, so with 15 it runs for 0.75 s.
    /// </summary>
    private float timeTakenDuringLerp = 15.0f;
    private float timeTakenDuringLerp1 = 1f;
    /// <summary>
    /// Divides the FOV blend fraction; with 2.5 the Lerp parameter reaches 1 and clamps to the
    /// target 2.5 s after the start.
    /// </summary>
    private float speed = 2.5f;
    private bool effect;
    private bool endEffect;
    private float targetSepia;
    private float timeStartedLerping;

    private float startCamerasFov;
    private float currentCamerasFov;
    private bool fov;
    public bool changeSSR = true;
    private float timeStartedLerping1;
    private float fovTarget;

    void Start() {
        _instance = this;
        startCamerasFov = mainCam.fieldOfView;
        currentCamerasFov = startCamerasFov;
        ssrMainCam.enabled = true;
        ssrCurrentCam.enabled = false;
    }

    void FixedUpdate() {
        if (fov) {
            float timeSinceStarted = Time.time - timeStartedLerping1;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp1;
            // Lerps from the current value with a growing fraction. With speed 2.5, at 0.5 s the
            // parameter is 0.2. The blend stops once the main camera is within 0.1 of the target.
            mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, fovTarget, percentageComplete / speed);
            itemCamera.fieldOfView = Mathf.Lerp(itemCamera.fieldOfView, fovTarget, percentageComplete / speed);

            if (mainCam.fieldOfView >= fovTarget - 0.1f && mainCam.fieldOfView <= fovTarget + 0.1f) {
                fov = false;
            }
        }

        // Efekt Sepii
        if (effect) {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
            // The parameter is percentageComplete times 5, which is 0.25 when the 0.05 cutoff ends
            // the blend.
            beautify.sepiaIntensity = Mathf.Lerp(beautify.sepiaIntensity, targetSepia, percentageComplete*5);

            if (percentageComplete >= 0.05f) {
                effect = false;
                // Only the fade-out sets endEffect, so ChangeSettings runs only after
                // EndSepiaEffect.
                if (endEffect) {
                    ChangeSettings();
                    endEffect = false;
                }
            }
        }
    }

    public void ChangeCameraFov(float addFov, float speed) {
        timeStartedLerping1 = Time.time;
        // Relative to currentCamerasFov, not the live value: a current value of 60 and addFov 10
        // give a target of 70.
        fovTarget = currentCamerasFov + addFov;
        this.speed = speed;
        fov = true;
    }
    public void DeactiveCameraFov() {
        fov = false;
        // Snaps only the main camera; the item camera keeps its current field of view.
        mainCam.fieldOfView = 60;
    }
    public void ChangeCurrentCamerasFov(float fov) {
        currentCamerasFov = fov;
    }

    private void ChangeSettings() {
        // Mirrors StartSepiaEffect, handing the culling mask, deferred shading, skybox, SSR and
        // volumetrics back to the main camera.
        mainCam.cullingMask = currentItemCamMask;
        currentItemMask.cullingMask = 0;
        mainCam.renderingPath = RenderingPath.DeferredShading;
        currentItemMask.renderingPath = RenderingPath.UsePlayerSettings;
        ssrCurrentCam.enabled = false;
        ssrMainCam.enabled = true;
        hxVolumetricCMainCam.enabled = true;
        hxVolumetricCCurrentCam.enabled = false;
        mainCam.clearFlags = CameraClearFlags.Skybox;
        currentItemMask.clearFlags = CameraClearFlags.Depth;
    }

    public void StartSepiaEffect() {
        mainCam.cullingMask = mainCamMask;
        currentItemMask.cullingMask = currentItemCamMask;
        currentItemMask.renderingPath = RenderingPath.DeferredShading;
        mainCam.renderingPath = RenderingPath.UsePlayerSettings;
        ssrMainCam.enabled = false;
        ssrCurrentCam.enabled = true;
        currentItemMask.clearFlags = CameraClearFlags.Skybox;
        mainCam.clearFlags = CameraClearFlags.Depth;
        hxVolumetricCMainCam.enabled = false;
        hxVolumetricCCurrentCam.enabled = true;
        timeStartedLerping = Time.time;
        targetSepia = 1f;
        beautify.sepia = true;
        effect = true;
    }

    public void EndSepiaEffect() {
        timeStartedLerping = Time.time;
        targetSepia = 0;
        // sepia stays on while the intensity fades toward 0.
        beautify.sepia = true;
        effect = true;
        endEffect = true;
    }

    public void EnabledFPC(bool _enabled) {
        if (!_enabled) {
            // Disabling clears blokada and eases both cameras to a field of view of 60 at speed
            // 2.5; enabling leaves the field of view unchanged.
            fpc.blokada = false;
            ChangeCurrentCamerasFov(60);
            ChangeCameraFov(0f, 2.5f);
        }
        if (inputManager == null)
            inputManager = fpc.gameObject.GetComponent<SmartInputManager>();

        fpc.enabled = _enabled;
    }

    /// <summary>
    /// Same as EnabledFPC(bool), except that disabling eases toward the given fov instead of 60.
    /// </summary>
    public void EnabledFPC(bool _enabled, float fov) {
        if (!_enabled) {
            fpc.blokada = false;
            ChangeCurrentCamerasFov(fov);
            ChangeCameraFov(0f, 2.5f);
        }
        fpc.enabled = _enabled;
        if (inputManager == null)
            inputManager = fpc.gameObject.GetComponent<SmartInputManager>();

    }

    public void EnabledCameraLooking(bool _enabled) {
        fpc.cameraIsLooking = _enabled;
    }
}
