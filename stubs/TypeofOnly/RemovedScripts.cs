// Not a package: game scripts that were removed from the project and that only the typeof table
// of TalvoRia/SafeRemoveComponent/Dependencies.cs still names; empty. PicturePuzzleWheelController
// and SFXController required an AudioSource; MenuScript and PlayerSetup are listed there with the
// UNet components.
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PicturePuzzleWheelController : MonoBehaviour { }

[RequireComponent(typeof(AudioSource))]
public class SFXController : MonoBehaviour { }

public class MenuScript : MonoBehaviour { }

public class PlayerSetup : MonoBehaviour { }
