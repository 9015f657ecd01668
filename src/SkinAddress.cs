using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkinAddress : MonoBehaviour
{
    public int skinIndex;
    public List<SkinAddress> links;

    // используется для вычисления "корневого" объекта всех скинов
    public SkinAddress DefineSkin(int index, GameObject mainSkin = null) 
    {
        skinIndex = index;
        // Replaces any earlier links; only the root link is added, and the skin starts hidden.
        links = new List<SkinAddress>();
        if (mainSkin) links.Add(mainSkin.GetComponent<SkinAddress>());
        gameObject.SetActive(false);
        return this;
    }

    // обходим список скинов до тех пор, пока не найдем подходящий
    public GameObject FindSkin(int index) 
    {
        if (index == skinIndex) return gameObject; else // если индекс текущего скина равен искомому
        if (skinIndex != 0 && index != 0) // если не гл.объект и скин нужно искать не в гл.объекте
        { 
            // Non-root skins delegate to the root, the link with index 0; First throws if none is
            // linked.
            return links.First(a => a.skinIndex == 0).FindSkin(index); 
        }
        else // если гл.объект или скин искать в нем - ищем среди ссылок, иначе null
        try {return links.First(a => a.skinIndex == index).FindSkin(index);}catch {return null;}
    }
}
