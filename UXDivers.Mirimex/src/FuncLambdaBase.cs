/*
 * Shared base for lambdas that call a fixed delegate. There is no text to translate, so Compile
 * only sets IsCompiled, and Invoke hands off to the subclass's FuncEval. Any exception during
 * evaluation, such as a missing parameter or a failing delegate, is logged with the expression
 * text and context and becomes a null result rather than propagating.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;
using Microsoft.Maui.Controls;
using DynamicExpresso;
using Microsoft.Maui.Controls.Xaml;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex
{
	internal abstract class FuncLambdaBase : ILambda
	{
		public FuncLambdaBase(IExpressionHolder expression, ExpressionContextProvider contextProvider)
		{
			Expression = expression;
			_contextProvider = contextProvider;
		}

		public bool IsCompiled { get; private set; }
		protected IExpressionHolder Expression { get; private set; }

		public void Compile()
		{
			IsCompiled = true;
		}

		public object Invoke(XamlValueConverterProvider converter)
		{
			try
			{
				return FuncEval(converter);
			}
			catch (Exception exception)
			{
				Log.Error(
					"Error evaluating " + _contextProvider.ExtensionTypeName + " XAML expression.",
					Expression.Expression,
					exception.Message,
					"",
					_contextProvider.Print()
				);
				return null;
			}
		}

		protected abstract object FuncEval(XamlValueConverterProvider converter);

		public event EventHandler Invalidated;

		private readonly ExpressionContextProvider _contextProvider;
	}
}
