// Stand-in for Configgy (ULTRAKILL's config-menu library): a small working replacement. Build() collects the calling
// assembly's [Configgable] static fields and builds each element as one row under the config's menu. Not Configgy's code.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Configgy
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ConfiggableAttribute : Attribute
    {
        public ConfiggableAttribute(string path = "", string displayName = null, int orderInList = 0, string description = null)
        {
            Path = path;
            DisplayName = displayName;
            OrderInList = orderInList;
            Description = description;
        }

        public string Path { get; }
        public string DisplayName { get; }
        public int OrderInList { get; }
        public string Description { get; }
    }

    public class ConfigBuilder
    {
        readonly string name;

        public ConfigBuilder(string guid, string name) => this.name = name;

        public RectTransform Menu { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Build()
        {
            Menu = (RectTransform)new GameObject(name, typeof(RectTransform)) { hideFlags = HideFlags.HideAndDontSave }.transform;
            var fields = Assembly.GetCallingAssembly().GetTypes()
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(f => (field: f, descriptor: f.GetCustomAttribute<ConfiggableAttribute>()))
                .Where(f => f.descriptor != null && f.field.GetValue(null) is ConfigElement)
                .OrderBy(f => f.descriptor.OrderInList);
            foreach (var (field, descriptor) in fields)
                ((ConfigElement)field.GetValue(null)).BuildElement(descriptor, Menu);
        }
    }

    public abstract class ConfigElement
    {
        public ConfiggableAttribute Descriptor { get; private set; }

        internal void BuildElement(ConfiggableAttribute descriptor, RectTransform rect)
        {
            Descriptor = descriptor;
            BuildElementCore(descriptor, rect);
        }

        // The menu row: one child of the config's menu, named after the element.
        protected virtual void BuildElementCore(ConfiggableAttribute descriptor, RectTransform rect) =>
            new GameObject(descriptor.DisplayName, typeof(RectTransform)).transform.SetParent(rect, false);
    }

    public abstract class ConfigValueElement<T> : ConfigElement
    {
        protected ConfigValueElement(T defaultValue)
        {
            DefaultValue = defaultValue;
            Value = defaultValue;
        }

        public T DefaultValue { get; }
        public T Value { get; set; }

        protected virtual void RefreshElementValueCore() { }
    }

    public class ConfigKeybind : ConfigValueElement<KeyCode>
    {
        public ConfigKeybind(KeyCode defaultValue) : base(defaultValue) { }
    }

    public class ConfigDropdown<T> : ConfigValueElement<T>
    {
        public ConfigDropdown(T[] values, string[] names = null, int defaultIndex = 0) : base(values[defaultIndex]) { }
    }

    public class IntegerSlider : ConfigValueElement<int>
    {
        public IntegerSlider(int defaultValue, int min, int max) : base(defaultValue) { }
    }

    public class ConfigLabel : ConfigElement
    {
        public ConfigLabel(string content, float height = 20f) { }
    }
}
