/*
 * Makes a shallow copy by creating a new TDestino and copying each readable public property onto a
 * writable destination property with the same name, ignoring case.
 */
using System;
using System.Linq;
using System.Reflection;

namespace SylaTro
{
    public static class ObjectMapper
    {
        public static TDestino CopiarPara<TDestino>(object origem) where TDestino : new()
        {
            if (origem == null)
                throw new ArgumentNullException(nameof(origem));

            TDestino destino = new TDestino();

            var propriedadesOrigem = origem.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead);

            var propriedadesDestino = typeof(TDestino)
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite)
                .ToDictionary(
                    p => p.Name,
                    p => p,
                    StringComparer.OrdinalIgnoreCase
                );

            foreach (var propOrigem in propriedadesOrigem)
            {
                if (!propriedadesDestino.TryGetValue(propOrigem.Name, out var propDestino))
                    continue;

                // Types must be directly assignable, so an int copies to int or int? but is
                // skipped for long.
                if (!propDestino.PropertyType.IsAssignableFrom(propOrigem.PropertyType))
                    continue;

                var valor = propOrigem.GetValue(origem, null);
                // Reference values are assigned as they are, so nested objects end up shared
                // between source and copy.
                propDestino.SetValue(destino, valor, null);
            }

            return destino;
        }
    }
}
