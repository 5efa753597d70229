/*
 * Stores one pointer event as an id, a PointerActionEnum action and a Vector3 position. All three
 * are set once in the constructor and exposed through read-only properties, so the object never
 * changes.
 */
using System;
using UnityEngine;
using Assets.CyneTec.Unity3D.Input;

namespace Assets.CyneTec.Unity3D.Input
{
    public class Pointer
    {
        private readonly int _id;
        private readonly PointerActionEnum _action;
        private readonly Vector3 _position;

        public Pointer(int id, PointerActionEnum action, Vector3 position)
        {
            _id = id;
            _action = action;
            _position = position;
        }

        public int Id { get { return _id; } }
        public PointerActionEnum Action { get { return _action; } }
        public Vector3 Position { get { return _position; } }
    }
}
