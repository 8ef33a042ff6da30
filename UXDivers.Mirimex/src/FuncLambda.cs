/*
 * Adapts a one-argument delegate to the lambda pipeline, so that each base Invoke passes it the
 * expression's first Param, resolved through the converter.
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
	internal class FuncLambda : FuncLambdaBase
	{
		public FuncLambda(
			IExpressionHolder expression,
			ExpressionContextProvider contextProvider,
			Func<object, object> func) : base(expression, contextProvider)
		{
			_func = func;
		}

		protected override object FuncEval(XamlValueConverterProvider converter)
		{
			// Any further Params are ignored. An empty collection throws, and the base Invoke logs
			// that and returns null.
			return _func(Expression.Parameters[0].GetFinalValue(converter));
		}

		private readonly Func<object, object> _func;
	}
}
