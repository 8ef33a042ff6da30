using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace UXDivers.Mirimex
{
	/// <summary>
	/// A compiled form of a XAML expression that can be evaluated with the current parameters.
	/// </summary>
	internal interface ILambda
	{
		bool IsCompiled { get; }

		void Compile();

		object Invoke(XamlValueConverterProvider converter);

		/// <summary>
		/// Raised when the result may have changed and the expression should be evaluated again.
		/// </summary>
		event EventHandler Invalidated;
	}

	/// <summary>
	/// The markup that holds an expression: its text, its parameters, and a way to run work after
	/// the current evaluation (Post(null) cancels what was posted).
	/// </summary>
	internal interface IExpressionHolder
	{
		string Expression { get; }

		event EventHandler ExpressionChanged;

		Collection<Param> Parameters { get; }

		void Post(Action action);
	}

	/// <summary>
	/// Describes where an expression is written, for error messages: the markup extension's name and
	/// the file position XAML gives it.
	/// </summary>
	internal class ExpressionContextProvider
	{
		private readonly IServiceProvider _serviceProvider;

		public ExpressionContextProvider(string extensionTypeName, IServiceProvider serviceProvider)
		{
			ExtensionTypeName = extensionTypeName;
			_serviceProvider = serviceProvider;
		}

		public string ExtensionTypeName { get; }

		public string Print()
		{
			var root = (_serviceProvider?.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider)?.RootObject;
			var lineInfo = (_serviceProvider?.GetService(typeof(IXmlLineInfoProvider)) as IXmlLineInfoProvider)?.XmlLineInfo;
			var position = lineInfo?.HasLineInfo() == true ? $" (line {lineInfo.LineNumber}, position {lineInfo.LinePosition})" : "";
			return $"In {root?.GetType().Name ?? "unknown page"}{position}";
		}
	}

	/// <summary>
	/// Converts a XAML value to the type a parameter asks for, as XAML would: through the type's
	/// converter for text, otherwise through IConvertible.
	/// </summary>
	internal class XamlValueConverterProvider
	{
		public object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}

			var converter = TypeDescriptor.GetConverter(type);
			if (converter.CanConvertFrom(value.GetType()))
			{
				return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
			}

			return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
		}
	}

	public abstract class ExpressionBase
	{
		/// <summary>
		/// Marks a parameter whose value was never set, as distinct from one set to null.
		/// </summary>
		public static readonly object UnsetValue = new object();
	}

	internal static class Log
	{
		public static void Error(params string[] lines)
		{
			Console.WriteLine("[MIRIMEX] " + string.Join(Environment.NewLine, lines));
		}
	}
}
