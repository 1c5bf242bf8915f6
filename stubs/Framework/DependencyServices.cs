// Stand-in for the Solribex platform: replaces the framework's own services (Solribex.Framework.Infraestrutura.Dependency.Services):
// the open generics every screen's factory needs.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Framework.Infraestrutura.Dependency.Services;

internal static class ServicosApresentacao
{
    /// <summary><c>Factory&lt;T&gt;</c> and <c>PresenterBase&lt;M, TIn, TOut&gt;</c> for every T and every registered M.</summary>
    internal static void Registrar(IServiceCollection services)
    {
        services.TryAdd(ServiceDescriptor.Transient(typeof(Factory<>), typeof(Factory<>)));
        services.TryAdd(ServiceDescriptor.Transient(typeof(PresenterBase<,,>), typeof(PresenterBase<,,>)));
    }
}
