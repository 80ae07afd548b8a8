// Stand-in of the Telerik UI for WPF members that 001_WinHost (WinHost) calls (the real library is
// not served): the docking control of the home window (RadDocking with its pane groups, split
// containers and panes, their automation peers, the generated-items factory and the layout file),
// drag-initialize arguments, and the recursive container lookup of RadTreeView.
// Plain WPF elements: a docking layout is a tree of split containers, pane groups and panes kept in
// Items, saved to and loaded from XML by serialization tag.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Xml;
using Telerik.Windows.Controls.Docking;

namespace Telerik.Windows
{
	public class RadRoutedEventArgs : RoutedEventArgs
	{
		public RadRoutedEventArgs() { }
		public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
	}
}

namespace Telerik.Windows.DragDrop
{
	public class DragVisual : ContentControl
	{
	}

	public class DragInitializeEventArgs : RadRoutedEventArgs
	{
		public object Data { get; set; }
		public object DragVisual { get; set; }
	}
}

namespace Telerik.Windows.Automation.Peers
{
	public class RadDockingAutomationPeer : FrameworkElementAutomationPeer
	{
		public RadDockingAutomationPeer(Telerik.Windows.Controls.RadDocking owner) : base(owner) { }
	}

	public class RadPaneGroupAutomationPeer : FrameworkElementAutomationPeer
	{
		public RadPaneGroupAutomationPeer(Telerik.Windows.Controls.RadPaneGroup owner) : base(owner) { }
	}

	public class RadSplitContainerAutomationPeer : FrameworkElementAutomationPeer
	{
		public RadSplitContainerAutomationPeer(Telerik.Windows.Controls.RadSplitContainer owner) : base(owner) { }
	}
}

namespace Telerik.Windows.Controls.Docking
{
	public interface IGeneratedItemsFactory
	{
		RadPaneGroup CreatePaneGroup();
		RadSplitContainer CreateSplitContainer();
		ToolWindow CreateToolWindow();
	}

	public enum DockingDragDropMode
	{
		Immediate,
		Deferred
	}

	public class StateChangeEventArgs : RadRoutedEventArgs
	{
		public StateChangeEventArgs(IEnumerable<RadPane> panes) { Panes = panes; }
		public IEnumerable<RadPane> Panes { get; }
	}

	public static class DockingPanel
	{
		public static readonly DependencyProperty InitialSizeProperty =
			DependencyProperty.RegisterAttached("InitialSize", typeof(Size), typeof(DockingPanel), new PropertyMetadata(new Size(double.NaN, double.NaN)));
		public static void SetInitialSize(DependencyObject element, Size value) { element.SetValue(InitialSizeProperty, value); }
	}

	public static class ProportionalStackPanel
	{
		public static readonly DependencyProperty RelativeSizeProperty =
			DependencyProperty.RegisterAttached("RelativeSize", typeof(Size), typeof(ProportionalStackPanel), new PropertyMetadata(new Size(100, 100)));
		public static Size GetRelativeSize(DependencyObject element) { return (Size)element.GetValue(RelativeSizeProperty); }
		public static void SetRelativeSize(DependencyObject element, Size value) { element.SetValue(RelativeSizeProperty, value); }
	}

	internal sealed class DefaultGeneratedItemsFactory : IGeneratedItemsFactory
	{
		public RadPaneGroup CreatePaneGroup() { return new RadPaneGroup(); }
		public RadSplitContainer CreateSplitContainer() { return new RadSplitContainer(); }
		public ToolWindow CreateToolWindow() { return new ToolWindow(); }
	}
}

namespace Telerik.Windows.Controls
{
	public class LayoutSerializationEventArgs : EventArgs
	{
		public LayoutSerializationEventArgs(DependencyObject element, string tag)
		{
			AffectedElement = element;
			AffectedElementSerializationTag = tag;
		}
		public DependencyObject AffectedElement { get; }
		public string AffectedElementSerializationTag { get; }
	}

	public class LayoutSerializationCustomLoadingEventArgs : EventArgs
	{
		public LayoutSerializationCustomLoadingEventArgs(string typeName) { CustomElementTypeName = typeName; }
		public string CustomElementTypeName { get; }
		public DependencyObject AffectedElement { get; private set; }
		public void SetAffectedElement(DependencyObject element) { AffectedElement = element; }
	}

	public partial class RadPane : ContentControl
	{
		public static readonly DependencyProperty IsHiddenProperty =
			DependencyProperty.Register(nameof(IsHidden), typeof(bool), typeof(RadPane), new PropertyMetadata(false, OnIsHiddenChanged));

		/// <summary>
		/// Title, TitleTemplate, CanFloat and CanUserPin are plain properties here, not dependency
		/// properties as in RadPane, so bindings and styles can't set them, and nothing here acts
		/// on CanFloat or CanUserPin.
		/// </summary>
		public object Title { get; set; }
		public DataTemplate TitleTemplate { get; set; }
		public DataTemplate ContextMenuTemplate { get; set; }
		public bool CanFloat { get; set; } = true;
		public bool CanUserPin { get; set; } = true;
		public bool IsDockable { get; private set; }

		public bool IsHidden
		{
			get { return (bool)GetValue(IsHiddenProperty); }
			set { SetValue(IsHiddenProperty, value); }
		}

		public void MakeDockable() { IsDockable = true; }

		private static void OnIsHiddenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RadPane pane = (RadPane)d;
			pane.Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible;
			RadDocking docking = RadDocking.FindOwner(pane);
			docking?.RaisePaneStateChange(pane);
		}
	}

	public partial class RadPaneGroup : ItemsControl
	{
	}

	public partial class RadSplitContainer : ItemsControl
	{
		public Orientation Orientation { get; set; } = Orientation.Horizontal;
	}

	public partial class RadTreeView
	{
		/// <summary>The container of an item at any depth of the tree, or null.</summary>
		public DependencyObject ContainerFromItemRecursive(object item)
		{
			return FindContainer(this, item);
		}

		private static DependencyObject FindContainer(ItemsControl parent, object item)
		{
			DependencyObject found = parent.ItemContainerGenerator.ContainerFromItem(item);
			if (found != null)
				return found;
			foreach (object child in parent.Items)
			{
				ItemsControl container = parent.ItemContainerGenerator.ContainerFromItem(child) as ItemsControl;
				if (container != null && (found = FindContainer(container, item)) != null)
					return found;
			}
			return null;
		}
	}

	/// <summary>
	/// Docking root: Items hold split containers (which hold split containers or pane groups), and
	/// pane groups hold panes. SaveLayout/LoadLayout write and read that tree as XML, keyed by each
	/// element's serialization tag; types other than the three base ones are rebuilt through
	/// CustomElementLoading.
	/// </summary>
	public partial class RadDocking : ItemsControl
	{
		public static readonly DependencyProperty SerializationTagProperty =
			DependencyProperty.RegisterAttached("SerializationTag", typeof(string), typeof(RadDocking));

		public static string GetSerializationTag(DependencyObject element) { return (string)element.GetValue(SerializationTagProperty); }
		public static void SetSerializationTag(DependencyObject element, string value) { element.SetValue(SerializationTagProperty, value); }

		public event EventHandler<LayoutSerializationCustomLoadingEventArgs> CustomElementLoading;
		public event EventHandler<LayoutSerializationEventArgs> ElementLoaded;
		public event EventHandler LayoutChangeEnded;
		/// <summary>
		/// Nothing here raises PreviewClose or Close, since panes have no close button; RadDocking
		/// raises them when a user closes a pane.
		/// </summary>
		public event EventHandler<StateChangeEventArgs> PreviewClose;
		public event EventHandler<StateChangeEventArgs> Close;
		public event EventHandler<RadRoutedEventArgs> PaneStateChange;

		public IGeneratedItemsFactory GeneratedItemsFactory { get; set; } = new DefaultGeneratedItemsFactory();
		public DockingDragDropMode DragDropMode { get; set; }
		public bool HasDocumentHost { get; set; } = true;

		/// <summary>Every pane of the layout, depth first.</summary>
		public IEnumerable<RadPane> Panes
		{
			get
			{
				var panes = new List<RadPane>();
				collectPanes(Items, panes);
				return panes;
			}
		}

		private static void collectPanes(ItemCollection items, List<RadPane> panes)
		{
			foreach (object item in items)
			{
				if (item is RadPane pane)
					panes.Add(pane);
				else if (item is ItemsControl container)
					collectPanes(container.Items, panes);
			}
		}

		internal static RadDocking FindOwner(DependencyObject element)
		{
			for (DependencyObject current = element; current != null; current = LogicalTreeHelper.GetParent(current))
			{
				if (current is RadDocking docking)
					return docking;
			}
			return null;
		}

		internal void RaisePaneStateChange(RadPane pane)
		{
			PaneStateChange?.Invoke(this, new RadRoutedEventArgs(null, pane));
			LayoutChangeEnded?.Invoke(this, EventArgs.Empty);
		}

		public void SaveLayout(Stream destination)
		{
			var settings = new XmlWriterSettings { Indent = true, CloseOutput = false };
			using (XmlWriter writer = XmlWriter.Create(destination, settings))
			{
				// This XML shape, with each element named by its type and its children nested
				// straight inside, belongs to this stub; RadDocking's saved layouts wrap children
				// in Items elements, so a layout saved by one isn't read the same way by the
				// other.
				writer.WriteStartElement("RadDocking");
				foreach (object item in Items)
					writeElement(writer, item as DependencyObject);
				writer.WriteEndElement();
			}
		}

		private static void writeElement(XmlWriter writer, DependencyObject element)
		{
			if (element == null)
				return;
			writer.WriteStartElement(element.GetType().Name);
			string tag = GetSerializationTag(element);
			if (tag != null)
				writer.WriteAttributeString("SerializationTag", tag);
			Size relative = ProportionalStackPanel.GetRelativeSize(element);
			writer.WriteAttributeString("RelativeWidth", relative.Width.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("RelativeHeight", relative.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
			if (element is RadSplitContainer split)
				writer.WriteAttributeString("Orientation", split.Orientation.ToString());
			if (element is RadPane pane)
			{
				writer.WriteAttributeString("IsHidden", pane.IsHidden ? "True" : "False");
				if (pane.Title is string title)
					writer.WriteAttributeString("Title", title);
			}
			if (element is ItemsControl container && !(element is RadPane))
			{
				foreach (object child in container.Items)
					writeElement(writer, child as DependencyObject);
			}
			writer.WriteEndElement();
		}

		public void LoadLayout(Stream source)
		{
			var document = new XmlDocument();
			document.Load(source);
			XmlElement root = document.DocumentElement;
			if (root == null || root.Name != "RadDocking")
				throw new XmlException("The stream holds no docking layout.");
			var loaded = new List<DependencyObject>();
			foreach (XmlNode node in root.ChildNodes)
			{
				if (node is XmlElement element)
					loaded.Add(readElement(element));
			}
			Items.Clear();
			foreach (DependencyObject element in loaded)
				Items.Add(element);
		}

		private DependencyObject readElement(XmlElement element)
		{
			DependencyObject created;
			switch (element.Name)
			{
				case nameof(RadSplitContainer): created = GeneratedItemsFactory.CreateSplitContainer(); break;
				case nameof(RadPaneGroup): created = GeneratedItemsFactory.CreatePaneGroup(); break;
				case nameof(RadPane): created = new RadPane(); break;
				default:
					var args = new LayoutSerializationCustomLoadingEventArgs(element.Name);
					CustomElementLoading?.Invoke(this, args);
					created = args.AffectedElement ?? throw new XmlException("Unknown docking element " + element.Name + ".");
					break;
			}
			string tag = element.GetAttribute("SerializationTag");
			if (tag.Length > 0)
				SetSerializationTag(created, tag);
			if (double.TryParse(element.GetAttribute("RelativeWidth"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double w)
				&& double.TryParse(element.GetAttribute("RelativeHeight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double h))
				ProportionalStackPanel.SetRelativeSize(created, new Size(w, h));
			if (created is RadSplitContainer split && Enum.TryParse(element.GetAttribute("Orientation"), out Orientation orientation))
				split.Orientation = orientation;
			if (created is RadPane pane)
			{
				pane.IsHidden = element.GetAttribute("IsHidden") == "True";
				if (element.HasAttribute("Title"))
					pane.Title = element.GetAttribute("Title");
			}
			else if (created is ItemsControl container)
			{
				foreach (XmlNode child in element.ChildNodes)
				{
					if (child is XmlElement childElement)
						container.Items.Add(readElement(childElement));
				}
			}
			ElementLoaded?.Invoke(this, new LayoutSerializationEventArgs(created, tag.Length > 0 ? tag : null));
			return created;
		}
	}
}
