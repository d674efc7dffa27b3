using System.Runtime.CompilerServices;

// ValteMex.Orion.Core.Common (122) reads the internal Resources class (enum display names, evaluator and alerting texts).
[assembly: InternalsVisibleTo("ValteMex.Orion.Core.Common")]
