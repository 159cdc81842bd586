// The host's side of the engine stand-in: what the player (and the tests) call to load a scene, run
// frames and give input, as Unity's player loop and event system do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> s_ToDestroy = new List<Object>();
        internal static readonly List<string> s_GuiLabels = new List<string>();
        internal static string s_GuiClick;
        internal static bool s_Loading;
        static readonly List<(GameObject, PointerEventData)> s_Drags = new List<(GameObject, PointerEventData)>();

        public static IReadOnlyList<GameObject> Objects => s_Objects;

        // The labels of the IMGUI buttons drawn in the last frame.
        public static IReadOnlyList<string> GuiLabels => s_GuiLabels;

        // Builds a scene, then wakes every active behaviour in it, as a scene load does.
        public static void LoadScene(Action build)
        {
            s_Loading = true;
            try { build(); }
            finally { s_Loading = false; }
            foreach (GameObject go in s_Objects.ToList())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>()) mb.Activate();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            s_Behaviours.ToList().Where(b => !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy);

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            foreach (var (target, data) in s_Drags)
                foreach (IDragHandler handler in target.m_Components.OfType<IDragHandler>()) handler.OnDrag(data);
            s_Drags.Clear();
            foreach (MonoBehaviour b in Live().Where(b => !b.m_Started))
            {
                b.m_Started = true;
                b.Send("Start");
            }
            foreach (MonoBehaviour b in Live().Where(b => b.m_Started)) b.Send("Update");
            foreach (GameObject go in s_Objects.ToList())
                if (go.activeInHierarchy) (go.GetComponent(typeof(Rigidbody)) as Rigidbody)?.Step(deltaTime);
            foreach (MonoBehaviour b in Live().Where(b => b.m_Started)) b.Send("LateUpdate");
            s_GuiLabels.Clear();
            foreach (MonoBehaviour b in Live().Where(b => b.m_Started)) b.Send("OnGUI");
            s_GuiClick = null;
            foreach (Object o in s_ToDestroy.ToList()) Object.DestroyImmediate(o);
            s_ToDestroy.Clear();
            Input.s_Touches.Clear();
            foreach (KeyCode key in Input.s_Keys.Keys.ToList()) Input.s_Keys[key]--;
        }

        // Sends a message to every active behaviour, as the player does for pause and quit.
        public static void Broadcast(string method, object arg = null)
        {
            foreach (MonoBehaviour b in Live()) b.Send(method, arg);
        }

        // A tap: a Button's onClick if it is interactable, else an EventTrigger's pointer down, up
        // and click. Returns false when the object has neither or the button is not interactable.
        public static bool Click(GameObject go)
        {
            if (go.GetComponent<Button>() is Button button)
            {
                if (!button.interactable || !button.enabled) return false;
                button.onClick.Invoke();
                return true;
            }
            if (!(go.GetComponent<EventTrigger>() is EventTrigger trigger)) return false;
            var data = new PointerEventData { position = go.transform.position };
            foreach (EventTriggerType type in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerClick })
                foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == type).ToList()) entry.callback.Invoke(data);
            return true;
        }

        // Clicks the IMGUI button with this label during the next frame.
        public static void ClickGui(string label) => s_GuiClick = label;

        // A one-finger move by delta for the next frame, delivered to the target's drag handlers.
        public static void Drag(GameObject target, Vector2 delta)
        {
            var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Input.s_Touches.Add(new Touch { position = center + delta, deltaPosition = delta, phase = TouchPhase.Moved });
            s_Drags.Add((target, new PointerEventData { position = center + delta, delta = delta }));
        }

        // Two fingers moving apart by distance pixels (together when negative) for the next frame.
        public static void Pinch(float distance)
        {
            var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var half = new Vector2(100 + distance / 2, 0);
            var move = new Vector2(distance / 2, 0);
            Input.s_Touches.Add(new Touch { fingerId = 0, position = center - half, deltaPosition = -move, phase = TouchPhase.Moved });
            Input.s_Touches.Add(new Touch { fingerId = 1, position = center + half, deltaPosition = move, phase = TouchPhase.Moved });
        }

        // Holds a key down for the next frames.
        public static void HoldKey(KeyCode key, int frames) => Input.s_Keys[key] = frames;
    }
}
