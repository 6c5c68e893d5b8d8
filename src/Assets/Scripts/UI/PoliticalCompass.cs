using System;
using UnityEngine;

public class PoliticalCompass : MonoBehaviour
{
    /// <summary>
    /// The marker of the player on the compass, whose centre is this object.
    /// </summary>
    public Transform playerMarker;

    /// <summary>
    /// The distance on the compass of one point of SuzVar.Capitalist or SuzVar.Democratic.
    /// </summary>
    public float unitDistance = 10f;

    /// <summary>
    /// Method that places the player on the compass: capitalist to the right (socialist to the left), democratic up (authoritarian down).
    /// </summary>
    public void InitializePoliticalCompass(int capitalist, int democratic)
    {
        // If playerMarker is unset, the line below throws. Only the stack trace is logged, not the
        // exception message.
        try
        {
            // Example: capitalist 3 and democratic -2 with unitDistance 10 put the marker 30 units
            // right and 20 units below this object. The marker keeps this object's z.
            playerMarker.position = new Vector3(transform.position.x + capitalist * unitDistance, transform.position.y + democratic * unitDistance, transform.position.z);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
