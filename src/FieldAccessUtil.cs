/*
 * Defines an object-typed get/set interface for fields and a generic implementation that wraps
 * typed delegates. Also provides a helper that builds a property accessor by name through
 * PropertyExtension.ToAccessor.
 */
using System.Reflection;
using System;

/// <summary>
/// Fieldのアクセス用
/// </summary>
public interface IFieldAccessor
{
	object GetValue(object target);
	void SetValue(object target, object value);
}

/// <summary>
/// Fieldのアクセス用
/// </summary>
internal sealed class FieldAccessor<TTarget, TField> : IFieldAccessor
{
	private readonly Func<TTarget, TField> getter;
	private readonly Action<TTarget, TField> setter;

	public FieldAccessor(Func<TTarget, TField> getter, Action<TTarget, TField> setter)
	{
		this.getter = getter;
		this.setter = setter;
	}

	/// <summary>
	/// The casts throw InvalidCastException when target or value is not of the wrapped types.
	/// </summary>
	public object GetValue(object target) { return getter((TTarget)target); }
	
	public void SetValue(object target, object value) { setter((TTarget)target, (TField)value); }
}

/// <summary>
/// Fieldのアクセス用
/// </summary>
public static class FieldExtension
{
	public static IFieldAccessor ToAccessor(this FieldInfo pi, object obj)
	{
		return null;
	}
}

/// <summary>
/// IPropertyAccessorを作成用の関数
/// </summary>
public class FieldAccessorUtil
{
    /// <summary>
    /// IPropertyAccessorを作成用の関数
    /// </summary>
    /// <param name="type">取得したいタイプ</param>
    /// <param name="propertyName">取得する変数名</param>
    /// <returns></returns>
	public static IPropertyAccessor GetPropertyAccessor(System.Type type,string propertyName)
	{
		// Needs a public property with a public getter and setter; if GetProperty finds none it
		// returns null, and ToAccessor then fails on it.
		return type.GetProperty(propertyName).ToAccessor();
    }
}
