/*
 * Runs a platform that starts falling once the ball lands on it. The first landing plays the touch
 * sound once. After that, Update accelerates the platform downward each frame. Spawning resets the
 * speed, the touched flag and the x/y position.
 */
using UnityEngine;

public class PlatformDeadly : GameElementTraits
{
    private bool touched;
    private float speed;
    public Sound TouchSound;

    // Called by spawn manager when the platform is spawned
    private void OnSpawned()
    {
        speed = 0;
        touched = false;
        // Zeroes x and y relative to the parent while keeping depth, so a reused platform starts
        // where it is not fallen.
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
    }


    private void OnBallLanded(Player player)
    {
        if (!touched)
        {
            touched = true;
            if(TouchSound != null)
                TouchSound.Play();
        }
    }

    private void Update()
    {
        if (!touched)
        {
            return;
        }

        // Speed grows by 60 per second until it reaches 10. The last step can overshoot: 9.5 plus
        // one frame at a sixtieth of a second gives 10.5.
        if (speed < 10)
        {
            speed += 60 * Time.deltaTime;
        }

        transform.position += Vector3.down * speed * Time.deltaTime;


    }
}
