// Stand-in for the PaperPlaneTools rating prompt asset: its object stays active (so FindObjectOfType finds it);
// Show() turns on the prompt's panel, its first child. No store is asked.
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBoxPrefabScript : MonoBehaviour
    {
        public void Show() => transform.GetChild(0).gameObject.SetActive(true);
    }
}
