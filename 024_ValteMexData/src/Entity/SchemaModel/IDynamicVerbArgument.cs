namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents VERB argument, it includes the argument name, type and whether or not it's optional
    /// An argument also contains details about the CLR type that AMO queries convert arguments to, and the
    /// type the return value is dsierialized in.
    /// </summary>
    public interface IDynamicVerbArgument: ISchemaElement
    {
        /// <summary>
        /// The argument type, collection of types is not supported, the schema defines a finite set of pritmive types that an argument can assume
        /// , we follow CLR type names here.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         One of the new features of the CLR is that much of the CTS (Common Type System) is exposed to your programs in a consistent fashion
        ///         through a new core library of classes called the Base Class Library (BCL). Many of these classes are directly based on the predefined
        ///         data types of the various languages within the CLR, such as C#'s int and double, Visual Basic's Integer and Double, and
        ///         Visual C++'s __int32 and double.
        ///     </para>
        ///     <para>
        ///         These same CLR data types are used when the compilers for the CLR interact with the CSL and DTS to produce
        ///         IL (Intermediate Language) instructions. In contrast, ADO.NET's .NET Data Provider data type enumerations are used when interacting
        ///         with relational data sources or the IL Generator. However, different CLR languages, which cannot understand the CLR types, cannot use
        ///         these provider-specific enumerations. All of the provider data types are converted to their CLR-compliant counterparts before being
        ///         exposed to a CLR-compliant language.
        ///     </para>
        ///     <para>Furthermore all AMO queries return all (non-complex) primitive properties as strings, with MSFT flavored default formatting</para>
        /// </remarks>
        string ArgumentType { get; }

        /// <summary>
        /// Name of argument
        /// </summary>
        string ArgumentName { get; }


        /// <summary>
        /// Whether the argument is optional
        /// </summary>
        bool IsOptional { get; }
    }
}
