/*
 * Shows a view built from a DataTemplate for whatever object is in Data, and rebuilds it when the
 * presenter loads, when Data or DataTemplate changes, or when the binding context changes. The
 * template is chosen in this order: an explicitly set DataTemplate, then a per-runtime-type cache,
 * then the attached TemplatingRules collections of this element and its ancestors. Within that
 * walk, the first rule whose TargetType exactly equals the data's type wins. Content is cleared
 * when there is no data, no template, or the template does not produce a View.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex;

public class DataPresenter : ContentView
{
	public DataTemplate DataTemplate
	{
		get => (DataTemplate)GetValue(DataTemplateProperty);
		set => SetValue(DataTemplateProperty, value);
	}

	public object Data
	{
		get => GetValue(DataProperty);
		set => SetValue(DataProperty, value);
	}

	public bool CacheRules
	{
		get => (bool)GetValue(CacheRulesProperty);
		set => SetValue(CacheRulesProperty, value);
	}

	public static Collection<TemplatingRule> GetTemplatingRules(BindableObject view)
	{
		return (Collection<TemplatingRule>)view.GetValue(TemplatingRulesProperty);
	}

	public static void SetTemplatingRules(BindableObject view, Collection<TemplatingRule> value)
	{
		view.SetValue(TemplatingRulesProperty, value);
	}

	public static readonly BindableProperty DataTemplateProperty = BindableProperty.Create("DataTemplate", typeof(DataTemplate), typeof(DataPresenter), null,
		propertyChanged: PropUpdate);

	public static readonly BindableProperty DataProperty = BindableProperty.Create("Data", typeof(object), typeof(DataPresenter), null,
		propertyChanged: PropUpdate);

	/// <summary>
	/// Turning CacheRules off drops the cache. Turning it back on starts empty, because UpdateCache
	/// recreates the dictionary lazily.
	/// </summary>
	public static readonly BindableProperty CacheRulesProperty = BindableProperty.Create("CacheRules", typeof(bool), typeof(DataPresenter), true,
		propertyChanged: (s, o, n) =>
		{
			if (!(bool)n)
				((DataPresenter)s)._cache = null;
		});

	/// <summary>
	/// The default value creator gives each object its own empty collection, so rules added on one
	/// element are not shared with others.
	/// </summary>
	public static readonly BindableProperty TemplatingRulesProperty = BindableProperty.CreateAttached("TemplatingRule", typeof(Collection<TemplatingRule>), typeof(DataPresenter), null,
		propertyChanged: null, defaultValueCreator: (x) => new Collection<TemplatingRule>());

	static void PropUpdate(BindableObject bindable, object oldValue, object newValue)
	{
		((DataPresenter)bindable).Update();
	}

	public DataPresenter()
	{
		LicenseVerifier.VerifyFeature(LicenseFeatures.DataPresenter);

		Loaded += OnLoaded;
	}

	void OnLoaded(object sender, EventArgs e)
	{
		Update();
	}

	protected override void OnBindingContextChanged()
	{
		base.OnBindingContextChanged();
		Update();
	}

	void Update()
	{
		// Changes made before loading are ignored here, but they are not lost, because OnLoaded
		// calls Update once the view is loaded.
		if (!IsLoaded)
			return;

		if (Data != null)
		{
			var template = FindTemplate();
			if (template != null)
			{
				// A template whose content is not a View yields null here, which falls through to
				// clearing Content below.
				Content = template.CreateContent(Data, this) as View;

				if (Content != null)
				{
					// Setting BindingContext to the data makes the template's bindings resolve
					// against the item, not the presenter's own context.
					Content.BindingContext = Data;
					return;
				}
			}
		}

		Content = null;
	}

	Dictionary<Type, DataTemplate> _cache;

	DataTemplate FindTemplate()
	{
		// By setting the DataTemplate we can skip the rule machinery
		if (DataTemplate != null)
			return DataTemplate;

		// A cache hit skips the rules entirely, so rule edits made later are not seen for that
		// type until CacheRules is switched off.
		var cachedTemplate = GetCached(Data);
		if (cachedTemplate != null)
			return cachedTemplate;

		// Walks up the Parent chain, so rules on nearer elements take precedence over rules on
		// ancestors.
		for (Element view = this; view != null; view = view.Parent)
		{
			var rules = GetTemplatingRules(view);
			for (int i = 0; i < rules.Count; i++)
			{
				if (rules[i].IsMatch(Data))
				{
					var template = rules[i].GetTemplate(Data);

					UpdateCache(template, Data);

					return template;
				}
			}
		}
		return null;
	}

	void UpdateCache(DataTemplate result, object data)
	{
		if (!CacheRules)
			return;
		if (_cache == null)
			_cache = new Dictionary<Type, DataTemplate>();
		// Keyed by runtime type, so a later match for the same type overwrites the earlier entry.
		_cache[data.GetType()] = result;
	}

	DataTemplate GetCached(object data)
	{
		if (_cache?.TryGetValue(data.GetType(), out var outValue) ?? false)
			return outValue;
		return null;
	}
}

[ContentProperty("Template")]
public class TemplatingRule
{
	public DataTemplate Template
	{
		get;
		set;
	}

	[TypeConverter(typeof(TypeTypeConverter))]
	public Type TargetType
	{
		get;
		set;
	}

	[TypeConverter(typeof(TypeTypeConverter))]
	public Type TemplateType
	{
		get;
		set;
	}

	internal DataTemplate GetTemplate(object data)
	{
		// Template takes priority over TemplateType. TemplateType produces a new DataTemplate
		// instance on every call.
		if (Template != null)
			return Template;

		if (TemplateType != null)
			return new DataTemplate(TemplateType);

		return null;
	}

	internal bool IsMatch(object data)
	{
		// This is an exact type comparison, so an instance of a subclass does not match a rule
		// whose TargetType is its base class.
		return data.GetType() == TargetType;
	}
}
