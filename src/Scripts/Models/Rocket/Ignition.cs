/*
 * Drives a particle flame whose start size, emission rate, lifetime and horizontal scale all grow
 * linearly with one coefficient. SetSize applies a coefficient at once; AnimateGrowingUp and
 * AnimateGrowingDown tween it through a Storyboard whose ticks call SetSize. At most one tween
 * Storyboard is kept, since starting one destroys the last and switching on or off cancels it.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.Scripts.Models.Rocket
{
    public class Ignition : MonoBehaviour
    {
        private ParticleSystem _particleSystem;
        private Storyboard _storyboard;
        /// <summary>
        /// Last coefficient applied, used as the starting value of the next tween.
        /// </summary>
        private float _sizeCoefficient;

        private void Awake()
        {
            _particleSystem = GetComponent<ParticleSystem>();
        }

        public void SetSize(float sizeCoefficient)
        {
            _sizeCoefficient = sizeCoefficient;
            // At coefficient 0 the flame has size 0.14, rate 100, lifetime 0.17 and x scale 1.6;
            // at 1 it is 0.25, 120, 0.4 and 9.0.
            _particleSystem.startSize = 0.14f + sizeCoefficient * 0.11f;
            _particleSystem.emissionRate = 100 + sizeCoefficient * 20;
            _particleSystem.startLifetime = 0.17f + sizeCoefficient * 0.23f;
            _particleSystem.transform.localScale = new Vector3(1.6f + sizeCoefficient*7.4f, transform.localScale.y,
                transform.localScale.z);
        }

        public void SwitchOff()
        {
            // Deactivating the object and destroying the tween stops further SetSize ticks.
            gameObject.SetActive(false);
            if (_storyboard != null)
                Destroy(_storyboard);
        }

        public void SwitchOn()
        {
            gameObject.SetActive(true);
            if (_storyboard != null)
                Destroy(_storyboard);
        }

        public void SetPosition(int absoluteYPositionInBase)
        {
            // Only y changes, taken as an absolute value inside the base; z is fixed at -5.
            transform.localPosition = new Vector3(transform.localPosition.x,
                absoluteYPositionInBase,
                -5f);
        }

        public void AnimateGrowingUp()
        {
            // Grows from the current coefficient to 2.5 over 0.75 s.
            AnimateSize(0.75f, _sizeCoefficient, 2.5f);
        }

        public void AnimateGrowingDown()
        {
            // Shrinks from the current coefficient to 0 over 5 s.
            AnimateSize(5, _sizeCoefficient, 0);
        }

        private void AnimateSize(float durationSeconds, float from, float to)
        {
            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromSeconds(durationSeconds),
                From = from,
                To = to
            };
            // Each tick goes through SetSize, which also updates _sizeCoefficient, so a tween that
            // is cut off leaves the last ticked value.
            animation.Tick += value => SetSize((float) value);

            if (_storyboard != null)
                Destroy(_storyboard);
            _storyboard = gameObject.AddComponent<Storyboard>();
            _storyboard.Children.Add(animation);
            // On completion the coefficient is pinned to the exact target.
            _storyboard.Completed += (sender, args) => _sizeCoefficient = to;
            _storyboard.Begin();
        }
    }
}
