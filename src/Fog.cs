/*
 * Sets the scene's global fog colour once, when the object starts.
 */
using UnityEngine;

public class Fog : MonoBehaviour 
{
    public Color fogColor;                        //雾的颜色
  
    private void Start()
    {
        RenderSettings.fogColor = fogColor;       //游戏开始时，通过 RenderSettings 的静态对象 将雾的颜色 设置为 指定颜色
    }

}
