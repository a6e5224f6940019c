/*
 * Registers AES encryption with the dependency injection container. The options callback is bound
 * through Configure, and ICryptoService maps to a single shared CryptoService instance.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Options;
using GARVAZA.Shared.Services;

namespace GARVAZA.Shared.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddCryptoService(this IServiceCollection collection, Action<CryptoServiceOptions> options)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            collection.Configure(options);
            collection.AddSingleton<ICryptoService, CryptoService>();

            // The same collection is returned so that registrations can be chained.
            return collection;
        }
    }
}
