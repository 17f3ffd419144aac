/*
 * An empty MonoBehaviour that adds no behavior to the GameObject it is attached to.
 */
using UnityEngine;

namespace Backfround {
    public class BackgroundManager : MonoBehaviour
    {
    }
}
