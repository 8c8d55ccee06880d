// Stand-in for 2D Toolkit's tk2dUIMask (a mask quad; scripts only scale its transform).
using UnityEngine;

public class tk2dUIMask : MonoBehaviour
{
}
