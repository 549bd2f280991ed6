/*
 * Places an element on the left arc of a circle around center, keeping its local y and deriving x.
 * Given radiusSquare equal to radius squared, a row at center.y sits a full radius to the left.
 */
using UnityEngine;

public class WheelOffset : MonoBehaviour
{
    public Transform cachedTransform {
        get; private set;
    }

    void Awake() {
        cachedTransform = transform;
    }

    // Use this for initialization
    void Start()
    {
        
    }
	
    public void updateOffset(float radius, float radiusSquare, Vector3 center) {
        Vector3 localPosition = cachedTransform.localPosition;
        
        float verticalDistance = (localPosition.y - center.y);
        float verticalDistanceSquare = verticalDistance * verticalDistance;
        float horizontalDistanceSquare = radiusSquare - verticalDistanceSquare;
        
        // With radius 10, a vertical distance of 6 gives x = center.x - 8. A distance of 12 falls
        // outside the circle and gives center.x + (12-10)*1.5 = center.x + 3.
        if (horizontalDistanceSquare > 0) {
            localPosition.x = center.x - Mathf.Sqrt(horizontalDistanceSquare);
        } else {
            verticalDistance = Mathf.Abs(verticalDistance) - radius;
            localPosition.x = center.x + verticalDistance * 1.5f;
        }


        cachedTransform.localPosition = localPosition;
                
    }

}
