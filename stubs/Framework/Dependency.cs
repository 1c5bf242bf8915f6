// Stand-in for the Solribex platform: replaces a container registration (Solribex.Infraestrutura.Dependency):
// one Microsoft.Extensions.DependencyInjection service descriptor.
using Microsoft.Extensions.DependencyInjection;

namespace Solribex.Infraestrutura.Dependency;

public sealed class ContainerRegistration
{
    internal ContainerRegistration(ServiceDescriptor descritor)
    {
        Descritor = descritor;
    }

    internal ServiceDescriptor Descritor { get; }
}
