// Stand-in for the PaperPlaneTools rating prompt asset: Show() makes the prompt's object active; no store is asked.
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBoxPrefabScript : MonoBehaviour
    {
        public void Show() => gameObject.SetActive(true);
    }
}
