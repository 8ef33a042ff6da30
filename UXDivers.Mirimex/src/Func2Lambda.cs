/*
 * Adapts a two-argument delegate to the lambda pipeline by feeding it the expression's first two
 * Params, each resolved through the converter.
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
	internal class Func2Lambda : FuncLambdaBase
	{
		public Func2Lambda(
			IExpressionHolder expression,
			ExpressionContextProvider contextProvider,
			Func<object, object, object> func) : base(expression, contextProvider)
		{
			_func = func;
		}

		protected override object FuncEval(XamlValueConverterProvider converter)
		{
			// Parameters after the second are ignored. With fewer than two, the indexer throws,
			// and the base Invoke logs that and returns null.
			return _func(Expression.Parameters[0].GetFinalValue(converter),
						 Expression.Parameters[1].GetFinalValue(converter));
		}

		private readonly Func<object, object, object> _func;
	}
}
