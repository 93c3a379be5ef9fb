/*
 * Represents a car of travelers that moves down the screen and opens the traveler view when
 * tapped. StartMove runs Move as a coroutine on CustomerManager. Move slides the car down until it
 * is within 0.5 units of the target, then snaps it to the target and reports arrival along with
 * the isAccpet flag. Taps are ignored for the whole move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MilkTea
{
    public class TravelCar : MonoBehaviour
    {
        public TravelerData travelData;
        public Customer[] customers = new Customer[10];
        BoxCollider2D box;

        bool isMoving = false;
        public bool isAccpet = false;
        Coroutine moving;

        private void Awake()
        {
            box = GetComponentInChildren<BoxCollider2D>(true);
        }
        private void Update()
        {
            
            // Only a single-finger touch that is released over the car's collider, and not over
            // UI, opens the view. The view receives this car and the index CustomerManager holds
            // for it.
            if (!isMoving && Input.touchCount == 1 && !GameManager.IsPointerOverUIObject())
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {

                    if (box.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)))
                    {
                        MonoSingleton<UIManager>.Instance.ShowView<UITraveler>().InitSlots(this, MonoSingleton<CustomerManager>.Instance.GetIndex(this));
                    }
                }
            }
        }

        public void Set(TravelerData data)
        {
            travelData = data;
        }

        public void StartMove(Vector3 target)
        {
            // Run on CustomerManager so the movement does not depend on this car's own coroutine
            // state. A car runs one move at a time: a new one ends the running one.
            if (moving != null)
            {
                MonoSingleton<CustomerManager>.Instance.StopCoroutine(moving);
            }
            moving = MonoSingleton<CustomerManager>.Instance.StartCoroutine(Move(target));
        }

        IEnumerator Move(Vector3 target)
        {
            isMoving = true;
            // Because the stop distance is 0.5, the final snap to the target moves the car by less
            // than half a unit.
            while (Vector3.Distance(transform.position, target) >= 0.5f)
            {
                transform.position += Vector3.down * Time.deltaTime;
                yield return null;
            }
            transform.position = target;
            // isMoving is cleared only after the arrival callback returns, so taps are still
            // ignored while that callback runs.
            MonoSingleton<CustomerManager>.Instance.OnCarArrivePos(isAccpet);
            isMoving = false;
        }
    }
}
