using UnityEngine;

/// <summary>
/// Phone key press animation: moves down on local Y, then back up.
/// </summary>
public class TelephoneButton : MonoBehaviour {

    AudioSource audioSource;

    float zAxis;
    float zAxisTarget;
    float pressedZPos;
    float startZPos;

    bool move;

    public bool talkButon;
    public bool offButton;
    // Use this for initialization
    void Start()
    {
        // Despite the Z names, all positions use local Y.
        startZPos = transform.localPosition.y;
        // Pressed depth is 0.00081 units.
        pressedZPos = startZPos + 0.00081f;
        audioSource = GetComponent<AudioSource>();
    }

    public void PressedButton()
    {
        audioSource.Play();
        zAxisTarget = pressedZPos;
        move = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (move)
        {
            // Moves 0.001 units per second.
            zAxis = Mathf.MoveTowards(transform.localPosition.y, zAxisTarget, Time.deltaTime * 1 / 1000);
            transform.localPosition = new Vector3(transform.localPosition.x, zAxis, transform.localPosition.z);

            // After about 0.00011 units of travel the target flips back to start; move then stays
            // true, so Update keeps moving it.
            if (zAxisTarget == pressedZPos && zAxis >= zAxisTarget - 0.0007f)
            {
                move = false;
                zAxisTarget = startZPos;
                move = true;
            }

       }
    }
}
