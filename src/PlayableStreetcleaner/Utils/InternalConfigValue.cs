/*
 * Wraps a typed value as a Configgy config element whose element-building and refresh overrides
 * both do nothing.
 */
using Configgy;
using UnityEngine;

namespace PlayableStreetcleaner
{
    public class InternalConfigValue<T> : ConfigValueElement<T>
    {
        public InternalConfigValue(T defaultValue) : base(defaultValue) { }

        /// <summary>
        /// Left empty, so this override creates no controls for the value.
        /// </summary>
        protected override void BuildElementCore(ConfiggableAttribute f, RectTransform __)
        {
        }

        protected override void RefreshElementValueCore()
        {
        }
    }
}
