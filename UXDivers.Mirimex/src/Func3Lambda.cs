/*
 * Adapts a three-argument delegate to the lambda pipeline, so that each base Invoke passes the
 * expression's first three Params to it, resolved through the converter.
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
	internal class Func3Lambda : FuncLambdaBase
	{
		public Func3Lambda(
			IExpressionHolder expression,
			ExpressionContextProvider contextProvider,
			Func<object, object, object, object> func) : base(expression, contextProvider)
		{
			_func = func;
		}

		protected override object FuncEval(XamlValueConverterProvider converter)
		{
			// Parameters are read by position, and any beyond the third are ignored. With fewer
			// than three, the indexer throws, and the base Invoke logs that and returns null.
			return _func(Expression.Parameters[0].GetFinalValue(converter),
						 Expression.Parameters[1].GetFinalValue(converter),
						 Expression.Parameters[2].GetFinalValue(converter));
		}

		private readonly Func<object, object, object, object> _func;
	}
}
