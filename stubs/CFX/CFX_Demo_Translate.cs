// Stand-in for the CFX effects pack's demo script CFX_Demo_Translate (asset-store code that is not
// here): the game only finds it on an effect and switches it off.
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
}
