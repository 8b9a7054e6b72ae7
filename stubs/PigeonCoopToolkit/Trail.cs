// Stand-in for PigeonCoopToolkit's Trail component (Better Trails), the one part missing from src/PigeonCoopToolkit: only switched on and off.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class Trail : MonoBehaviour
    {
    }
}
