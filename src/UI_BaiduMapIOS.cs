/*
 * Declares an empty component singleton with no members of its own.
 */
using UnityEngine;

public class UI_BaiduMapIOS : PCompSingleTon<UI_BaiduMapIOS>
{
}
