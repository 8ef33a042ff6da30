/*
 * Turns an expression holder's text into a composite format string for string.Format. Compile
 * rewrites each named placeholder such as {Name} to a numeric index and records the names in that
 * order. Invoke then resolves the Params through the converter in the recorded order, or in
 * collection order for plain positional placeholders when no names were rewritten. Changes to the
 * text trigger a recompile and raise Invalidated, but only after a compile has succeeded. A format
 * error is logged through the holder's Post and yields an empty string.
 */
using System;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Net.Http;
using Microsoft.Maui.Controls;
using DynamicExpresso;
using System.Linq;
using Microsoft.Maui.Controls.Xaml;
using System.Collections.ObjectModel;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex
{
	internal class StringFormatLambda : ILambda
	{
		private readonly IExpressionHolder _expression;
		private readonly ExpressionContextProvider _contextProvider;
		private string _compiledExpression;
		private List<string> _parameterPositions;

		public event EventHandler Invalidated;

		public StringFormatLambda(IExpressionHolder expression, ExpressionContextProvider contextProvider)
		{
			_expression = expression;
			_contextProvider = contextProvider;
			_expression.ExpressionChanged += OnExpressionChanged;
		}

		private void OnExpressionChanged(object sender, EventArgs e)
		{
			// Before the first Compile, or after one that failed and left the text null, a change
			// is ignored.
			if (_compiledExpression != null)
			{
				Compile();
				Invalidated?.Invoke(this, EventArgs.Empty);
			}
		}

		public bool IsCompiled => _compiledExpression != null;

		public void Compile()
		{
			_compiledExpression = _expression.Expression;
			_parameterPositions = new List<string>();

			int binding_index = 0;

			// Checked once on the original text: any unescaped brace followed by digits marks the
			// expression as positional.
			bool positional_params = _positionParametersExpression.IsMatch(_compiledExpression);

			// Longer names go first, so a name that begins another ({First}, {FirstName}) cannot take
			// its place. Indices go only to names actually found. Example: "{Last}, {First}" becomes
			// "{1}, {0}" with positions First, Last.
			foreach (Param param in Sort(_expression.Parameters))
			{
				// Matches a brace preceded by an even run of {{ pairs, so it is not escaped, and
				// then the name. The group captures only the name, so only the name is replaced.
				Regex prefixed = new Regex(@"(?:^|[^{])(?:{{)*{(?<var_name>" + param.Name + ")");
				var prefixed_string = Replace(_compiledExpression, prefixed, "var_name", $"{binding_index}");

				// Unchanged text means the name does not occur, so it gets no index and the
				// counter does not advance.
				if (prefixed_string != _compiledExpression)
				{
					if (positional_params)
					{
						_compiledExpression = null;
						Log.Error("Error found in " + _contextProvider.ExtensionTypeName + " XAML expression.",
								  "Can't mix positional parameters with named parameters in the same expression:",
								  _expression.Expression,
								  "",
								  _contextProvider.Print());
						// The text stays null, so IsCompiled is false and later expression changes
						// do not recompile.
						return;
					}

					_compiledExpression = prefixed_string;
					_parameterPositions.Add(param.Name);
					binding_index++;
				}
			}
		}

		private static IOrderedEnumerable<Param> Sort(Collection<Param> parameters)
		{
			return parameters.OrderByDescending(x => x.Name.Length);
		}

		public object Invoke(XamlValueConverterProvider converter)
		{
			try
			{
				// Post receives null on the success path and a logging callback on a format error.
				_expression.Post(null);
				return string.Format(_compiledExpression,
									 GetParameterList(_expression.Parameters, converter));
			}
			catch (FormatException ex)
			{
				_expression.Post(() => Log.Error("Error found in " + _contextProvider.ExtensionTypeName + " XAML expression.",
												 ex.Message,
												 _expression.Expression,
												 "",
												 _contextProvider.Print()));
				return String.Empty;
			}
		}

		private object[] GetParameterList(Collection<Param> parameters, XamlValueConverterProvider converter)
		{
			object[] params_array;
			// No names were rewritten, so the text is positional: {0} takes the first Param in
			// collection order, {1} the second, and so on.
			if (_parameterPositions.Count > 0)
			{
				params_array = new object[_parameterPositions.Count];
				for (int i = 0; i < _parameterPositions.Count; i++)
				{
					string name = _parameterPositions[i];
					// If the collection no longer holds the name, the argument is null. With
					// duplicate names, the first match wins.
					params_array[i] = parameters.FirstOrDefault(x => x.Name == name)?.GetFinalValue(converter);
				}
			}
			else
			{
				params_array = new object[parameters.Count];
				for (int i = 0; i < parameters.Count; i++)
				{
					params_array[i] = parameters[i].GetFinalValue(converter);
				}
			}

			return params_array;
		}

		/// <summary>
		/// Same escape rule as the named pattern, but the group captures a run of digits.
		/// </summary>
		private static readonly Regex _positionParametersExpression = new Regex(@"(?:^|[^{])(?:{{)*{(?<par_position>\d+)");

		private static string Replace(string input, Regex regex, string groupName, string replacement)
		{
			return regex.Replace(input, m => ReplaceNamedGroup(groupName, replacement, m));
		}

		/// <summary>
		/// Keeps the matched prefix and swaps only the named group. Example: a match " {First" at
		/// index 5 has its group at 7 with length 5, so the offset is 2; removing "First" and
		/// inserting "0" gives " {0".
		/// </summary>
		private static string ReplaceNamedGroup(string groupName, string replacement, Match m)
		{
			return m.Value
					.Remove(m.Groups[groupName].Index - m.Index, m.Groups[groupName].Length)
					.Insert(m.Groups[groupName].Index - m.Index, replacement);
		}
	}
}
