// Stand-in for Unity's input handling (Input, EventSystem, OnMouse messages): the host API's input part, Engine.Find/Tap/Press/MoveTo/Slide/Release/Look.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        // Frames a MoveTo takes to bring the pointer to its target.
        const int MoveFrames = 10;
        const float DragThreshold = 10f;

        static readonly Queue<Action> pendingInput = new Queue<Action>();
        static PointerEventData pointerEvent;
        static GameObject pointerPress;
        static GameObject pointerDrag;
        static GameObject pressedObject;
        static bool dragging;
        static bool eligibleForClick;
        static GameObject mouseDownObject;

        static partial void BeforeUpdate()
        {
            while (pendingInput.Count > 0)
                pendingInput.Dequeue()();
            if (Input.downThisFrame)
                mouseDownObject = ObjectUnderMouse();
            if (Input.upThisFrame && mouseDownObject != null)
            {
                foreach (var behaviour in mouseDownObject.GetComponents<MonoBehaviour>())
                    Call(behaviour, "OnMouseUp");
                mouseDownObject = null;
            }
        }

        static partial void AfterFrame()
        {
            Input.downThisFrame = false;
            Input.upThisFrame = false;
        }

        static partial void ResetInput()
        {
            pendingInput.Clear();
            Input.pointer = Vector3.zero;
            Input.held = Input.downThisFrame = Input.upThisFrame = false;
            pointerEvent = null;
            pointerPress = pointerDrag = pressedObject = mouseDownObject = null;
            dragging = eligibleForClick = false;
            Camera.ResetMain();
            Physics.ResetSettings();
            QualitySettings.Reset();
        }

        // An active object by name, or by a path "A/B/C" of consecutive names; the top-most UI wins when several match.
        public static GameObject Find(string nameOrPath)
        {
            string[] names = nameOrPath.Split('/');
            GameObject best = null;
            foreach (var root in Roots())
            {
                foreach (var go in ActiveTree(root))
                {
                    if (PathMatches(go.transform, names) && (best == null || IsUI(go) || !IsUI(best)))
                        best = go;
                }
            }
            return best;
        }

        // Press and release. UI objects get their pointer handlers (the mouse stays put); world objects get a mouse press
        // at their screen point for two frames and a release.
        public static void Tap(GameObject go)
        {
            CheckTarget(go);
            if (IsUI(go))
            {
                Vector3 point = UIScreenPoint(go);
                Next(() => UIDown(go, point));
                Frame();
                Next(() => UIUp(go));
                Frame();
                Frame();
                return;
            }
            Tap(go.transform.position);
        }

        // Press and release at the screen point of a world position: what is under the finger gets the touch.
        public static void Tap(Vector3 worldPosition)
        {
            Press(worldPosition);
            Frame();
            Release();
        }

        // The pointer goes down on the object (a UI object also gets its pointer-down handlers) and is held.
        public static void Press(GameObject go)
        {
            CheckTarget(go);
            PressAt(ScreenPoint(go), IsUI(go) ? go : null);
        }

        // The pointer goes down at the screen point of a world position and is held.
        public static void Press(Vector3 worldPosition) => PressAt(WorldScreenPoint(worldPosition), null);

        static void PressAt(Vector3 point, GameObject ui)
        {
            Next(() =>
            {
                Input.pointer = point;
                Input.held = true;
                Input.downThisFrame = true;
                if (ui != null)
                    UIDown(ui, point);
            });
            Frame();
        }

        // Moves the pointer over MoveFrames frames to the screen point of a world position.
        public static void MoveTo(Vector3 worldPosition) => MoveToScreen(WorldScreenPoint(worldPosition));

        // Moves the pointer over MoveFrames frames onto an object (a UI object: where it is on the screen).
        public static void MoveTo(GameObject go)
        {
            CheckTarget(go);
            MoveToScreen(ScreenPoint(go));
        }

        static void MoveToScreen(Vector3 to)
        {
            Vector3 from = Input.pointer;
            for (int i = 1; i <= MoveFrames; i++)
            {
                Vector3 point = Vector3.Lerp(from, to, (float)i / MoveFrames);
                Next(() =>
                {
                    Input.pointer = point;
                    UIMove(point);
                });
                Frame();
            }
        }

        // Lifts the held pointer.
        public static void Release()
        {
            Next(() =>
            {
                if (pointerEvent != null)
                    UIUp(OverPressed() ? pressedObject : null);
                if (Input.held)
                {
                    Input.held = false;
                    Input.upThisFrame = true;
                }
            });
            Frame();
        }

        // A player's drag of the slider to that value: it fires onValueChanged.
        public static void Slide(GameObject go, float value)
        {
            CheckTarget(go);
            var slider = go.GetComponent<Slider>();
            if (slider == null || !slider.isActiveAndEnabled || !slider.interactable)
                throw new InvalidOperationException(go.name + " is not a slider that can be moved");
            Next(() => slider.value = value);
            Frame();
        }

        // The active objects under root (or every root), one a line, indented, with their texts and control states.
        public static string Look(GameObject root = null)
        {
            var text = new StringBuilder();
            IEnumerable<GameObject> tops = root != null ? new[] { root } : Roots();
            foreach (var top in tops)
            {
                if (top != null && top.activeInHierarchy)
                    Describe(top.transform, 0, text);
            }
            return text.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(t.gameObject.name);
            foreach (var c in t.gameObject.GetComponents<Component>())
            {
                var label = c is Text uiText ? uiText.text : c is TMPro.TMP_Text tmpText ? tmpText.text : (c as TextMesh)?.text;
                if (!string.IsNullOrEmpty(label))
                    text.Append(" [").Append(label.Replace("\r", "").Replace("\n", "\\n")).Append(']');
                switch (c)
                {
                    case Button button when !button.isActiveAndEnabled || !button.interactable:
                        text.Append(" (off)");
                        break;
                    case Toggle toggle:
                        text.Append(toggle.isOn ? " (toggle: on)" : " (toggle: off)");
                        break;
                    case Slider slider:
                        text.Append(" (slider: ").Append(Number(slider.value)).Append(')');
                        break;
                    case AudioSource audio when audio.isPlaying:
                        text.Append(" (audio: ").Append(audio.clip.name).Append(", volume ").Append(Number(audio.volume)).Append(')');
                        break;
                    case Collider collider when collider.enabled && !IsUI(t.gameObject):
                        var p = t.position;
                        text.Append(" (at ").Append(Number(p.x)).Append(' ').Append(Number(p.y)).Append(' ').Append(Number(p.z)).Append(')');
                        break;
                }
            }
            text.Append('\n');
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.activeSelf)
                    Describe(child, depth + 1, text);
            }
        }

        static string Number(float value) => value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);

        static void Next(Action action) => pendingInput.Enqueue(action);

        static void CheckTarget(GameObject go)
        {
            if (go == null)
                throw new ArgumentNullException(nameof(go), "no object to point at");
            if (!go.activeInHierarchy)
                throw new InvalidOperationException(go.name + " is not active");
        }

        static IEnumerable<GameObject> ActiveTree(GameObject root)
        {
            if (root == null || !root.activeSelf)
                yield break;
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    var child = t.GetChild(i);
                    if (child.gameObject.activeSelf)
                        stack.Push(child);
                }
            }
        }

        static bool PathMatches(Transform t, string[] names)
        {
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.gameObject.name != names[i])
                    return false;
            }
            return true;
        }

        // UI: a RectTransform, a Canvas above, or a pointer handler (EventTrigger, Button, Toggle...) on the object.
        static bool IsUI(GameObject go) =>
            go.transform is RectTransform || go.GetComponentInParent<Canvas>() != null || go.GetComponent<IEventSystemHandler>() != null;

        static Vector3 ScreenPoint(GameObject go) => IsUI(go) ? UIScreenPoint(go) : WorldScreenPoint(go.transform.position);

        static Vector3 UIScreenPoint(GameObject go)
        {
            Vector3 p = go.transform.position;
            var canvas = go.GetComponentInParent<Canvas>();
            if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                return new Vector3(p.x, p.y, 0f);
            Camera camera = canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            if (camera == null)
                return new Vector3(p.x, p.y, 0f);
            Vector3 s = camera.WorldToScreenPoint(p);
            return new Vector3(s.x, s.y, 0f);
        }

        static Vector3 WorldScreenPoint(Vector3 position)
        {
            Camera camera = Camera.main;
            if (camera == null)
                throw new InvalidOperationException("no enabled camera tagged MainCamera");
            Vector3 s = camera.WorldToScreenPoint(position);
            return new Vector3(s.x, s.y, 0f);
        }

        static GameObject ObjectUnderMouse()
        {
            Camera camera = Camera.main;
            if (camera == null)
                return null;
            return Physics.Raycast(camera.ScreenPointToRay(Input.pointer), out RaycastHit hit, Mathf.Infinity, Physics.DefaultRaycastLayers)
                ? hit.collider.gameObject
                : null;
        }

        // The pointer still counts as over the pressed object while it stays within the drag threshold.
        static bool OverPressed() => (pointerEvent.position - pointerEvent.pressPosition).magnitude < DragThreshold;

        // As Unity's EventSystem: down goes up the hierarchy to the first down handler (else the click handler), which
        // later gets the up; the click goes to it only if it is also the click handler where the pointer is lifted.
        static void UIDown(GameObject go, Vector3 point)
        {
            pointerEvent = new PointerEventData { position = point, pressPosition = point };
            pressedObject = go;
            pointerPress = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(pointerEvent))
                ?? GetEventHandler<IPointerClickHandler>(go);
            pointerDrag = GetEventHandler<IDragHandler>(go);
            dragging = false;
            eligibleForClick = true;
        }

        static void UIMove(Vector3 point)
        {
            if (pointerEvent == null)
                return;
            pointerEvent.position = point;
            if (pointerDrag == null)
                return;
            if (!dragging && !OverPressed())
            {
                Execute<IBeginDragHandler>(pointerDrag, h => h.OnBeginDrag(pointerEvent));
                dragging = true;
            }
            if (!dragging)
                return;
            if (pointerPress != pointerDrag)
            {
                Execute<IPointerUpHandler>(pointerPress, h => h.OnPointerUp(pointerEvent));
                eligibleForClick = false;
                pointerPress = null;
            }
            Execute<IDragHandler>(pointerDrag, h => h.OnDrag(pointerEvent));
        }

        static void UIUp(GameObject over)
        {
            Execute<IPointerUpHandler>(pointerPress, h => h.OnPointerUp(pointerEvent));
            if (pointerPress != null && eligibleForClick && pointerPress == GetEventHandler<IPointerClickHandler>(over))
                Execute<IPointerClickHandler>(pointerPress, h => h.OnPointerClick(pointerEvent));
            if (pointerDrag != null && dragging)
                Execute<IEndDragHandler>(pointerDrag, h => h.OnEndDrag(pointerEvent));
            pointerEvent = null;
            pointerPress = pointerDrag = pressedObject = null;
            dragging = eligibleForClick = false;
        }

        static bool CanHandle<T>(Component c) => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled);

        static GameObject GetEventHandler<T>(GameObject go)
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                foreach (var c in t.gameObject.GetComponents<Component>())
                {
                    if (CanHandle<T>(c))
                        return t.gameObject;
                }
            }
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> handler)
        {
            GameObject target = GetEventHandler<T>(go);
            Execute(target, handler);
            return target;
        }

        // Every handler on the object (gathered before any runs) runs; an exception is logged and the others still run, as in Unity.
        static void Execute<T>(GameObject go, Action<T> handler)
        {
            if (go == null || !go.activeInHierarchy)
                return;
            foreach (var c in go.GetComponents<Component>().Where(CanHandle<T>).ToList())
            {
                try
                {
                    handler((T)(object)c);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
