// Stand-in for Unity Pro's GlowEffect camera image effect: a component that can be switched on and off; nothing is rendered.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
}
