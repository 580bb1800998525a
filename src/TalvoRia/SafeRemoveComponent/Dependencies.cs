/*
 * Holds one fixed table that pairs a component type with a list of other component types, covering
 * Unity engine, UI, networking, pathfinding, image-effect and character types as well as project
 * types. There are no methods. The only member is a static dictionary that its field initializer
 * fills the first time the class is touched, and callers read it by key. For the well-known Unity
 * entries, each listed type is one Unity declares as requiring the key, such as EventSystem with
 * StandaloneInputModule, or Canvas with GraphicRaycaster and CanvasScaler. Every type named here
 * must resolve at compile time, so each referenced package has to be in the project.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UMA.Examples;
using AmplifyColor;
using AmplifyColor.VolumeBlending;
using Pathfinding;
using Pathfinding.RVO;
using Pathfinding.Examples;
using Pathfinding.Legacy;
using BeautifyEffect;
using TalvoRia.Common.Utils;

namespace TalvoRia.SafeRemoveComponent
{
    /// <summary>
    /// The class keeps no instance state. The dictionary is shared by every reader for the life of
    /// the app domain. The field is public and not readonly, so reassigning it, or calling Add or
    /// Remove on it anywhere, changes what all other readers see.
    /// </summary>
    public static class Dependencies
    {
        /// <summary>
        /// The collection initializer calls Add for each pair, so adding a key that is already
        /// present throws ArgumentException. That would fail the type initializer, and every later
        /// access to Dependencies would then throw TypeInitializationException. Lookups match the
        /// exact Type: BoxCollider and Collider are separate keys, and a missing key makes the
        /// indexer throw KeyNotFoundException. Some values, such as NetworkBehaviour and
        /// PostEffectsBase, are base classes, so an equality test matches them only for components
        /// of exactly that class. Some types are both values and keys, as in Rigidbody →
        /// ThirdPersonCharacter → ThirdPersonUserControl, so following entries transitively reaches
        /// further types.
        /// </summary>
        public static Dictionary<Type, Type[]> dependencies = new Dictionary<Type, Type[]>()
        {
            { typeof(Animator), new[] {
                typeof(NetworkAnimator),
                typeof(HexagonTrigger),
                typeof(TurnBasedDoor),
                typeof(UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter)
            } },
            { typeof(NetworkIdentity), new[] {
                typeof(NetworkAnimator),
                typeof(NetworkAnimator),
                typeof(NetworkBehaviour),
                typeof(NetworkLobbyPlayer),
                typeof(NetworkProximityChecker),
                typeof(NetworkProximityChecker),
                typeof(NetworkTransformChild),
                typeof(NetworkTransform),
                typeof(NetworkTransformVisualizer),
                typeof(MenuScript),
                typeof(PlayerController),
                typeof(PlayerSetup)
            } },
            { typeof(NetworkManager), new[] {
                typeof(NetworkManagerHUD)
            } },
            { typeof(NetworkLobbyManager), new[] {
                typeof(NetworkManagerHUD)
            } },
            { typeof(NetworkTransform), new[] {
                typeof(NetworkTransformVisualizer)
            } },
            { typeof(EventSystem), new[] {
                typeof(StandaloneInputModule),
                typeof(TouchInputModule)
            } },
            { typeof(Camera), new[] {
                typeof(Physics2DRaycaster),
                typeof(Physics2DRaycaster),
                typeof(PhysicsRaycaster),
                typeof(BeautifyEffect.Beautify),
                typeof(AtmosphericScattering),
                typeof(FV_AtmosphericScattering),
                typeof(UnityStandardAssets.ImageEffects.PostEffectsBase),
                typeof(PostProcessingBehaviour),
                typeof(SSREffect),
                typeof(SSAOPro),
                typeof(UnityStandardAssets.ImageEffects.Antialiasing),
                typeof(UnityStandardAssets.ImageEffects.Antialiasing),
                typeof(UnityStandardAssets.ImageEffects.Bloom),
                typeof(UnityStandardAssets.ImageEffects.Bloom),
                typeof(UnityStandardAssets.ImageEffects.BloomAndFlares),
                typeof(UnityStandardAssets.ImageEffects.BloomAndFlares),
                typeof(UnityStandardAssets.ImageEffects.BloomOptimized),
                typeof(UnityStandardAssets.ImageEffects.BloomOptimized),
                typeof(UnityStandardAssets.ImageEffects.BlurOptimized),
                typeof(UnityStandardAssets.ImageEffects.BlurOptimized),
                typeof(UnityStandardAssets.ImageEffects.CameraMotionBlur),
                typeof(UnityStandardAssets.ImageEffects.CameraMotionBlur),
                typeof(UnityStandardAssets.ImageEffects.ColorCorrectionCurves),
                typeof(UnityStandardAssets.ImageEffects.ColorCorrectionLookup),
                typeof(UnityStandardAssets.ImageEffects.ColorCorrectionRamp),
                typeof(UnityStandardAssets.ImageEffects.ContrastEnhance),
                typeof(UnityStandardAssets.ImageEffects.ContrastEnhance),
                typeof(UnityStandardAssets.ImageEffects.CreaseShading),
                typeof(UnityStandardAssets.ImageEffects.CreaseShading),
                typeof(UnityStandardAssets.ImageEffects.DepthOfField),
                typeof(UnityStandardAssets.ImageEffects.DepthOfField),
                typeof(UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated),
                typeof(UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated),
                typeof(UnityStandardAssets.ImageEffects.EdgeDetection),
                typeof(UnityStandardAssets.ImageEffects.EdgeDetection),
                typeof(UnityStandardAssets.ImageEffects.Fisheye),
                typeof(UnityStandardAssets.ImageEffects.Fisheye),
                typeof(UnityStandardAssets.ImageEffects.GlobalFog),
                typeof(UnityStandardAssets.ImageEffects.GlobalFog),
                typeof(UnityStandardAssets.ImageEffects.Grayscale),
                typeof(UnityStandardAssets.ImageEffects.ImageEffectBase),
                typeof(UnityStandardAssets.ImageEffects.MotionBlur),
                typeof(UnityStandardAssets.ImageEffects.MotionBlur),
                typeof(UnityStandardAssets.ImageEffects.NoiseAndGrain),
                typeof(UnityStandardAssets.ImageEffects.NoiseAndGrain),
                typeof(UnityStandardAssets.ImageEffects.NoiseAndScratches),
                typeof(UnityStandardAssets.ImageEffects.PostEffectsBase),
                typeof(UnityStandardAssets.ImageEffects.ScreenOverlay),
                typeof(UnityStandardAssets.ImageEffects.ScreenOverlay),
                typeof(UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion),
                typeof(UnityStandardAssets.ImageEffects.SepiaTone),
                typeof(UnityStandardAssets.ImageEffects.SunShafts),
                typeof(UnityStandardAssets.ImageEffects.SunShafts),
                typeof(UnityStandardAssets.ImageEffects.Tonemapping),
                typeof(UnityStandardAssets.ImageEffects.Tonemapping),
                typeof(UnityStandardAssets.ImageEffects.Twirl),
                typeof(UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration),
                typeof(UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration),
                typeof(UnityStandardAssets.ImageEffects.Vortex),
                typeof(FlareLayer), typeof(GUILayer)
            } },
            { typeof(RectTransform), new[] {
                typeof(Dropdown),
                typeof(Image),
                typeof(Mask),
                typeof(RawImage),
                typeof(RectMask2D),
                typeof(Scrollbar),
                typeof(ScrollRect),
                typeof(Slider),
                typeof(Text),
                typeof(Toggle),
                typeof(AspectRatioFitter),
                typeof(ContentSizeFitter),
                typeof(GridLayoutGroup),
                typeof(HorizontalLayoutGroup),
                typeof(LayoutElement),
                typeof(VerticalLayoutGroup),
            }},
            { typeof(Canvas), new[] {
                typeof(GraphicRaycaster),
                typeof(CanvasScaler),
            } },
            { typeof(CanvasRenderer), new[] {
                typeof(Image),
                typeof(RawImage),
                typeof(Text)
            } },
            { typeof(CharacterController), new[] {
                typeof(DynamicGridObstacle),
                typeof(SmartFPController.FirstPersonController),
                typeof(UnityStandardAssets.Characters.FirstPerson.FirstPersonController)
            } },
            { typeof(Rigidbody), new[] {
                typeof(AmplifyColorTriggerProxy),
                typeof(Jacovone.PathMagicJoint),
                typeof(UnityStandardAssets.Characters.FirstPerson.RigidbodyFirstPersonController),
                typeof(UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter),
                typeof(UnityStandardAssets.Vehicles.Aeroplane.AeroplaneController)
            } },
            { typeof(SphereCollider), new[] {
                typeof(AmplifyColorTriggerProxy),
                typeof(DynamicGridObstacle),
                typeof(UnityStandardAssets.Effects.AfterburnerPhysicsForce)
            } },
            { typeof(Rigidbody2D), new[] {
                typeof(AmplifyColorTriggerProxy2D),
            } },
            { typeof(CircleCollider2D), new[] {
                typeof(AmplifyColorTriggerProxy2D)
            } },
            { typeof(BoxCollider), new[] {
                typeof(AmplifyColorVolume),
                typeof(DynamicGridObstacle),
                typeof(SmartFPController.Ladder),
            } },
            { typeof(BoxCollider2D), new[] {
                typeof(AmplifyColorVolume2D)
            } },
            { typeof(Seeker), new[] {
                typeof(AILerp),
                typeof(AIPath),
                typeof(RichAI),
                typeof(RVOExampleAgent),
                typeof(LocalSpaceRichAI),
                typeof(MineBotAI),
                typeof(MineBotAI),
                typeof(LegacyAIPath),
                typeof(LegacyAIPath),
                typeof(LegacyRichAI),
                typeof(LegacyRichAI),
                typeof(RaycastModifier),
                typeof(SimpleSmoothModifier),
                typeof(MomoAI),
                typeof(MomoAI),
                typeof(MomoEatterAI),
                typeof(MomoEatterAI),
                typeof(WillardAI),
                typeof(WillardAI),
            } },
            { typeof(MeshFilter), new[] {
                typeof(LightweightRVO),
                typeof(ThreeEyedGames.Decal),
                typeof(FV_MergeTrees),
                typeof(Jacovone.Meshes.PathMagicRoad),
                typeof(Jacovone.Meshes.PathMagicTorus),
            } },
            { typeof(RVOController), new[] {
                typeof(RVOExampleAgent),
                typeof(ManualRVOAgent)
            } },
            { typeof(LegacyRVOController), new[] {
                typeof(RVOExampleAgent),
                typeof(ManualRVOAgent)
            } },
            { typeof(SingleNodeBlocker), new[] {
            typeof(TurnBasedDoor),
        } },
        { typeof(Collider), new[] {
            typeof(DynamicGridObstacle),
        } },
        { typeof(MeshCollider), new[] {
            typeof(DynamicGridObstacle),
        } },
        { typeof(CapsuleCollider), new[] {
            typeof(DynamicGridObstacle),
            typeof(UnityStandardAssets.Characters.FirstPerson.RigidbodyFirstPersonController),
            typeof(UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter),
        } },
        { typeof(WheelCollider), new[] {
            typeof(DynamicGridObstacle),
        } },
        { typeof(TerrainCollider), new[] {
            typeof(DynamicGridObstacle),
        } },
        { typeof(AudioSource), new[] {
            typeof(FlockChildSound),
            typeof(bl_SceneLoader),
            typeof(SmartFPController.FootstepSFXManager),
            typeof(MonsterSoundsController),
            typeof(DoorSound),
            typeof(DrawerSound),
            typeof(StairsMechanismButton),
            typeof(MusicBox),
            typeof(PianoKey),
            typeof(PicturePuzzleWheelController),
            typeof(SFXController),
            typeof(UnityStandardAssets.Characters.FirstPerson.FirstPersonController),
            typeof(UnityStandardAssets.Vehicles.Car.WheelEffects)
        } },
        { typeof(MeshRenderer), new[] {
            typeof(ThreeEyedGames.Decal),
            typeof(FV_MergeTrees),
            typeof(Jacovone.Meshes.PathMagicRoad),
            typeof(Jacovone.Meshes.PathMagicTorus),
        } },
        { typeof(IESLights.IESToSpotlightCookie), new[] {
            typeof(IESLights.IESConverter),
        } },
        { typeof(IESLights.IESToCubemap), new[] {
            typeof(IESLights.IESConverter),
        } },
        { typeof(Jacovone.PathMagic), new[] {
            typeof(GotoWaypoint),
        } },
        { typeof(Animation), new[] {
            typeof(SmartFPController.BodyAnimation)
        } },
        { typeof(SmartFPController.CameraHeadBob), new[] {
            typeof(SmartFPController.FirstPersonController)
        } },
        { typeof(SmartFPController.FootstepSFXManager), new[] {
            typeof(SmartFPController.FirstPersonController)
        } },
        { typeof(HxVolumetricLight), new[] {
            typeof(HxDummyLight),
        } },
        { typeof(UnityStandardAssets._2D.PlatformerCharacter2D), new[] {
            typeof(UnityStandardAssets._2D.Platformer2DUserControl)
        } },
        { typeof(UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter), new[] {
            typeof(UnityStandardAssets.Characters.ThirdPerson.AICharacterControl),
            typeof(UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl),
        } },
        { typeof(NavMeshAgent), new[] {
            typeof(UnityStandardAssets.Characters.ThirdPerson.AICharacterControl)
        } },
        { typeof(Image), new[] {
            typeof(UnityStandardAssets.CrossPlatformInput.TouchPad)
        } },
        { typeof(UnityStandardAssets.Water.WaterBase), new[] {
            typeof(UnityStandardAssets.Water.Displace),
            typeof(UnityStandardAssets.Water.GerstnerDisplace),
            typeof(UnityStandardAssets.Water.GerstnerDisplace),
            typeof(UnityStandardAssets.Water.PlanarReflection),
            typeof(UnityStandardAssets.Water.SpecularLighting)
        } },
        { typeof(Text), new[] {
            typeof(UnityStandardAssets.Utility.FPSCounter)
        } },
        { typeof(GUITexture), new[] {
            typeof(ForcedReset)
        } },
        { typeof(UnityStandardAssets.Vehicles.Aeroplane.AeroplaneController), new[] {
            typeof(UnityStandardAssets.Vehicles.Aeroplane.AeroplaneAiControl),
            typeof(UnityStandardAssets.Vehicles.Aeroplane.AeroplaneUserControl2Axis),
            typeof(UnityStandardAssets.Vehicles.Aeroplane.AeroplaneUserControl4Axis)
        } },
        { typeof(ParticleSystem), new[] {
            typeof(UnityStandardAssets.Vehicles.Aeroplane.JetParticleEffect)
        } },
        { typeof(UnityStandardAssets.Vehicles.Car.CarController), new[] {
            typeof(UnityStandardAssets.Vehicles.Car.CarAIControl),
            typeof(UnityStandardAssets.Vehicles.Car.CarAudio),
            typeof(UnityStandardAssets.Vehicles.Car.CarUserControl)
        } },
        };
    }
}
