/*
 * Projects vectorToProject onto baseVector; e.g. base (2,0) and vector (3,4) give (3,0).
 */
using UnityEngine;

public static class VectorUtils 
{
    public static Vector2 ProjectVector(Vector2 baseVector, Vector2 vectorToProject)
    {
        return Vector2.Dot(baseVector, vectorToProject) * baseVector / baseVector.sqrMagnitude;
    }

}
