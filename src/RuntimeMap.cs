/*
 * Unity component whose Start and Update methods are both empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MilkTea
{
    public class RuntimeMap : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
