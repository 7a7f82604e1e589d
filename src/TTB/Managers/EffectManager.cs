using UnityEngine;

namespace TTB.Managers
{
    public class EffectManager : MonoBehaviour
    {
    }
}
