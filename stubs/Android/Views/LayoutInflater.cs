// Stand-in for Android.Views.LayoutInflater: builds view objects from the app's layout XML.
// Framework tags map to the stand-in's widget classes, full class names to the app's own controls
// (constructor (Context, IAttributeSet)); the attributes the views read are applied here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly Dictionary<string, Type> Framework = new Dictionary<string, Type>
		{
			["View"] = typeof(View),
			["LinearLayout"] = typeof(LinearLayout),
			["RelativeLayout"] = typeof(RelativeLayout),
			["FrameLayout"] = typeof(FrameLayout),
			["ScrollView"] = typeof(ScrollView),
			["TextView"] = typeof(TextView),
			["EditText"] = typeof(EditText),
			["Button"] = typeof(Button),
			["ImageView"] = typeof(ImageView),
			["ImageButton"] = typeof(ImageButton),
			["ListView"] = typeof(ListView),
			["Switch"] = typeof(Switch),
			["CheckBox"] = typeof(CheckBox),
			["android.support.v7.widget.Toolbar"] = typeof(Android.Support.V7.Widget.Toolbar),
			["android.support.v7.widget.AppCompatEditText"] = typeof(Android.Support.V7.Widget.AppCompatEditText),
			["android.support.v4.widget.SwipeRefreshLayout"] = typeof(Android.Support.V4.Widget.SwipeRefreshLayout),
			["android.support.design.widget.FloatingActionButton"] = typeof(Android.Support.Design.Widget.FloatingActionButton),
			["android.support.v4.view.ViewPager"] = typeof(Android.Support.V4.View.ViewPager)
		};

		readonly Context _context;

		LayoutInflater(Context context)
		{
			_context = context;
		}

		public Context Context => _context;

		public static LayoutInflater From(Context context) => new LayoutInflater(context);

		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var xml = _context.Resources.Table.GetXml(resource);
			var view = Create(xml, root);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		View Create(XElement element, ViewGroup parent)
		{
			var attrs = new XmlAttributeSet(element, _context.Resources.Table);
			var view = (View)Activator.CreateInstance(FindType(element.Name.LocalName), _context, attrs);
			Apply(view, attrs);
			if (view is ViewGroup group)
			{
				foreach (var child in element.Elements())
				{
					var childView = Create(child, group);
					group.AddView(childView, childView.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
				}
			}
			view.FinishInflate();
			return view;
		}

		static Type FindType(string tag)
		{
			if (Framework.TryGetValue(tag, out var type))
				return type;
			// App classes are looked up by full name in every loaded assembly while ignoring case,
			// which Android's class loader does not do.
			type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
			                .Select(a => a.GetType(tag, false, true)).FirstOrDefault(t => t != null);
			return type ?? throw new InflateException("Binary XML file: Error inflating class " + tag);
		}

		/// <summary>The framework attributes, as the framework views read them in their constructors.</summary>
		void Apply(View view, XmlAttributeSet attrs)
		{
			var table = _context.Resources.Table;
			string Get(string name) => attrs.GetAttributeValue(ResourceTable.AndroidNs, name);
			var id = Get("id");
			if (id != null)
				view.Id = table.GetId(id);
			var visibility = Get("visibility");
			if (visibility != null)
				view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			if (Get("enabled") != null)
				view.Enabled = bool.Parse(Get("enabled"));
			if (Get("clickable") != null)
				view.Clickable = bool.Parse(Get("clickable"));
			var background = Get("background");
			if (background != null)
			{
				if (background.StartsWith("#") || background.StartsWith("@color/"))
					view.SetBackgroundColor(new Graphics.Color(table.ParseColor(background)));
				else
					view.SetBackgroundResource(table.GetId(background));
			}
			// Width and height are set even on a top view inflated with no root, which Android
			// leaves without layout parameters, and any value but match_parent or fill_parent,
			// dimensions included, becomes wrap_content instead of the dimension Android reads.
			view.LayoutParameters = new ViewGroup.LayoutParams(Size(Get("layout_width")), Size(Get("layout_height")));
			if (view is TextView text)
			{
				if (Get("text") != null)
					text.Text = table.ResolveText(Get("text"));
				if (Get("hint") != null)
					text.Hint = table.ResolveText(Get("hint"));
				if (Get("inputType") != null)
					text.InputType = InputTypes(Get("inputType"));
				if (view is CompoundButton compound && Get("checked") != null)
					compound.Checked = bool.Parse(Get("checked"));
			}
			if (view is ImageView image && Get("src") != null)
				image.SetImageResource(table.GetId(Get("src")));
			if (view is LinearLayout linear && Get("orientation") != null)
				linear.Orientation = Get("orientation") == "vertical" ? Widget.Orientation.Vertical : Widget.Orientation.Horizontal;
		}

		static int Size(string value) => value == "match_parent" || value == "fill_parent" ? ViewGroup.LayoutParams.MatchParent : ViewGroup.LayoutParams.WrapContent;

		static Android.Text.InputTypes InputTypes(string value)
		{
			// Tokens not named below are ignored, so textEmailAddress gives plain text, and
			// numberSigned alone adds only its flag to the text class, while Android's
			// numberSigned also carries the number class.
			var result = Android.Text.InputTypes.ClassText;
			foreach (var part in value.Split('|'))
				switch (part.Trim())
				{
					case "number":
						result = Android.Text.InputTypes.ClassNumber;
						break;
					case "numberDecimal":
						result = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
						break;
					case "numberSigned":
						result |= Android.Text.InputTypes.NumberFlagSigned;
						break;
					case "textPassword":
						result |= Android.Text.InputTypes.TextVariationPassword;
						break;
				}
			return result;
		}
	}

	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException(string message) : base(message)
		{
		}
	}

	/// <summary>The attributes of one XML element, by name; a null namespace matches any.</summary>
	internal sealed class XmlAttributeSet : IAttributeSet
	{
		readonly List<XAttribute> _attributes;

		public XmlAttributeSet(XElement element, ResourceTable table)
		{
			Element = element;
			_attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
		}

		internal XElement Element { get; }

		public int AttributeCount => _attributes.Count;

		public string GetAttributeName(int index) => _attributes[index].Name.LocalName;

		public string GetAttributeValue(int index) => _attributes[index].Value;

		public string GetAttributeValue(string namespaceUri, string name) =>
			_attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri))?.Value;
	}
}

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		ClassNumber = 2,
		NumberFlagSigned = 0x1000,
		NumberFlagDecimal = 0x2000,
		TextVariationPassword = 0x80
	}
}
