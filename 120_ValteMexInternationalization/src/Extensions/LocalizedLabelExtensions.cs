namespace ValteMex.Internationalization.Extensions
{
	using System;
	using System.Linq.Expressions;
	using Annotations;

	public static class LocalizedLabelExtensions
	{
		/// <summary>
		/// Gets the localized value associated with the given enum.
		/// </summary>
		/// <param name="input">Target enum to be localized into a string.</param>
		/// <returns>Localized value based on the <see cref="LocalizedLabelAttribute" /> for the given enum.</returns>
		[CanBeNull]
		public static string LocalizedLabel([NotNull] this Enum input)
		{
			// Enum.GetName returns null when the value matches no named member, such as a flags
			// combination or an undefined cast, so the lookup below then receives a null name.
			Type enumType = input.GetType();
			string name = Enum.GetName(enumType, input);
			// The enum type and member name identify which member's resource attribute supplies
			// the text.
			return LocalizedByResourceAttribute.GetString(enumType, name);
		}

		/// <summary>
		/// Gets the localized value associated with the display name on the given model metadata.
		/// </summary>
		/// <param name="input">Model reference, can be null</param>
		/// <param name="model">Expression to the target model field, method, or class to be localized into a string.</param>
		/// <returns>Localized value based on the <see cref="LocalizedDisplayNameAttribute" /> for the given model.</returns>
		[CanBeNull]
		public static string LocalizedLabel<T, TValue>([CanBeNull] this T input, [NotNull] Expression<Func<T, TValue>> model)
		{
			// The input instance is never read; only the expression decides which member or class
			// is inspected, so input may be null.
			var attribute = ModelExplorer.GetAttribute<LocalizedDisplayNameAttribute, T, TValue>(model, false);
			if (attribute == null)
			{
				// A missing attribute is treated as a programming error rather than returned as
				// null, so callers only see null if the attribute itself yields null.
				throw new InvalidOperationException("Expression does not point to a class/property/field with a LocalizedDisplayAttribute.");
			}

			return attribute.DisplayName;
		}

		/// <summary>
		/// Gets the localized value associated with the description (description attribute) on the given model metadata.
		/// </summary>
		/// <param name="input">Model reference, can be null</param>
		/// <param name="model">Expression to the target model member or class to be localized into a string.</param>
		/// <returns>Localized value based on the <see cref="LocalizedDescriptionAttribute" /> for the given model.</returns>
		[CanBeNull]
		public static string LocalizedDescription<T, TValue>([CanBeNull] this T input, [NotNull] Expression<Func<T, TValue>> model)
		{
			// As with the label overload, only the expression matters and the input instance may
			// be null.
			var attribute = ModelExplorer.GetAttribute<LocalizedDescriptionAttribute, T, TValue>(model, false);
			if (attribute == null)
			{
				throw new InvalidOperationException("Expression does not point to a class/property/field with a LocalizedDescriptionAttribute.");
			}

			return attribute.Description;
		}
	}
}
