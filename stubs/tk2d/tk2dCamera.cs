// Stand-in for 2D Toolkit's tk2dCamera; its Unity camera is the Camera on the same object.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
}
