/*
 * Forwards pointer presses on this object to the milk tea manager's hand-make system: on press it
 * sends this button's make type and the button itself, and on release it sends the button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace MilkTea
{
    public class HandMakeBtn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public HandMakeSystem.MakeType makeType;

        public void OnPointerDown(PointerEventData eventData)
        {
            MonoSingleton<MilkTeaManager>.Instance.makeSystem.OnTapDown(makeType, this);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            MonoSingleton<MilkTeaManager>.Instance.makeSystem.OnTapUp(this);
        }
    }
}
