/*
 * Draws a green unit wire cube gizmo whose base rests on the object's position.
 */
using UnityEngine;

public class DrawCube : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position + new Vector3(0, 0.5f, 0), Vector3.one);
    }
}
