/*
 * Abstracts mouse button up and down by button id, and mouse position as a Vector3.
 */
using UnityEngine;

namespace Swrve.Input
{
    public interface IInputManager
    {
        bool GetMouseButtonUp(int buttonId);
        bool GetMouseButtonDown(int buttonId);
        Vector3 GetMousePosition();
    }
}
