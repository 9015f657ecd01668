using UnityEngine;

namespace MivoNor
{
    public class ShowHide : MonoBehaviour
    {
        public GameObject[] menu;
        public GameObject target;
        private bool b;

        private void Update()
        {
            b = false;

            //target is active while any menu is open
            foreach (GameObject gameObject in menu)
            { if (gameObject != null) if (gameObject.activeSelf) { b = true; } }

            target.SetActive(b);
        }
    }
}
