/*
 * Plays a click and raises a phone button 0.00081 local units when PressedButton is called, then
 * sends it back to its starting height.
 */
using UnityEngine;

public class TelephoneButton : MonoBehaviour {

    AudioSource audioSource;

    float yPos;
    float yTarget;
    float pressedYPos;
    float startYPos;

    bool move;

    public bool talkButon;
    public bool offButton;
    // Use this for initialization
    void Start()
    {
        startYPos = transform.localPosition.y;
        pressedYPos = startYPos + 0.00081f;
        audioSource = GetComponent<AudioSource>();
    }

    public void PressedButton()
    {
        audioSource.Play();
        yTarget = pressedYPos;
        move = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (move)
        {
            // At 0.001 units per second, the press leg lasts about 0.11 s before the 0.0007
            // tolerance flips the target to startYPos. move then stays true, holding the button at
            // rest.
            yPos = Mathf.MoveTowards(transform.localPosition.y, yTarget, Time.deltaTime * 1 / 1000);
            transform.localPosition = new Vector3(transform.localPosition.x, yPos, transform.localPosition.z);

            if (yTarget == pressedYPos && yPos >= yTarget - 0.0007f)
            {
                move = false;
                yTarget = startYPos;
                move = true;
            }

       }
    }
}
