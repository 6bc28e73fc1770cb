/*
 * Sits between callers and the biometric authentication service, forwarding each call unchanged
 * and translating the service's exceptions into client exceptions. Validation and
 * dependency-validation failures become BiometricAuthenticationClientValidationException, and
 * dependency and service failures become BiometricAuthenticationClientException; each keeps the
 * service exception's inner Xeption. Any other exception is wrapped in a new Xeption carrying its
 * message and itself. There are two TryCatch overloads because the wrapped calls return either a
 * BiometricAuthentication or a bool.
 */
using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Maui.Models.Clients.BiometricAuthentications.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.BiometricAuthentications;

namespace Dalreren.Sysanex.Common.Maui.Clients.BiometricAuthentications;

internal class BiometricAuthenticationClient : IBiometricAuthenticationClient
{
    /// <summary>
    /// Separate delegate types let the compiler pick the TryCatch overload from the return type of
    /// the lambda or method group passed in.
    /// </summary>
    delegate Task<BiometricAuthentication> BiometricAuthenticationFunction();
    delegate Task<bool> BiometricAuthenticationBoolFunction();
    
    /// <summary>
    /// Set once in the constructor; every public method delegates to it.
    /// </summary>
    private IBiometricAuthenticationService biometricAuthenticationService;
    
    public BiometricAuthenticationClient(IBiometricAuthenticationService biometricAuthenticationService)
    {
        this.biometricAuthenticationService = biometricAuthenticationService;
    }

    /// <summary>
    /// The lambda defers the service call until TryCatch invokes it inside its try block, so even a
    /// synchronous throw from the service is translated.
    /// </summary>
    public Task<BiometricAuthentication> TryAuthenticateLocallyAsync(BiometricAuthentication biometricAuthentication) =>
        TryCatch(async () =>
        {
            return await this.biometricAuthenticationService.TryAuthenticateBiometricallyAsync(biometricAuthentication);
        });

    public Task<BiometricAuthentication> RetrieveBiometricAuthenticationAsync() =>
        TryCatch(this.biometricAuthenticationService.RetrieveBiometricAuthenticationAsync);

    public Task<bool> VerifyBiometricAuthenticationIsAvailableAsync() =>
        TryCatch(this.biometricAuthenticationService.VerifyBiometricAuthenticationIsAvailableAsync);

    /// <summary>
    /// The four specific exception types are matched first, and the final Exception clause must
    /// stay last. A client exception thrown from one catch clause is not caught by the later
    /// clauses of the same try.
    /// </summary>
    static async Task<BiometricAuthentication> TryCatch(BiometricAuthenticationFunction biometricAuthenticationFunction)
    {
        try
        {
            return await biometricAuthenticationFunction();
        }
        catch (BiometricAuthenticationValidationException biometricAuthenticationValidationException)
        {
            // The as cast yields null when the inner exception is not an Xeption, and the client
            // exception is then constructed with null.
            var biometricAuthenticationClientValidationException = new BiometricAuthenticationClientValidationException(biometricAuthenticationValidationException.InnerException as Xeptions.Xeption);
            
            throw biometricAuthenticationClientValidationException;
        }
        catch (BiometricAuthenticationDependencyValidationException biometricAuthenticationDependencyValidationException)
        {
            // Dependency validation maps to the same client validation type as plain validation,
            // so callers cannot tell them apart by type.
            var biometricAuthenticationClientValidationException = new BiometricAuthenticationClientValidationException(biometricAuthenticationDependencyValidationException.InnerException as Xeptions.Xeption);
            
            throw biometricAuthenticationClientValidationException;
        }
        catch (BiometricAuthenticationDependencyException biometricAuthenticationDependencyException)
        {
            // Dependency and service failures both surface as
            // BiometricAuthenticationClientException.
            var biometricAuthenticationClientException = new BiometricAuthenticationClientException(biometricAuthenticationDependencyException.InnerException as Xeptions.Xeption);
            
            throw biometricAuthenticationClientException;
        }
        catch (BiometricAuthenticationServiceException biometricAuthenticationServiceException)
        {
            var biometricAuthenticationClientException = new BiometricAuthenticationClientException(biometricAuthenticationServiceException.InnerException as Xeptions.Xeption);
            
            throw biometricAuthenticationClientException;
        }
        catch (Exception exception)
        {
            // Unknown exceptions are wrapped in a fresh Xeption that reuses the original's message
            // and keeps the original as its inner exception.
            var biometricAuthenticationClientException = new BiometricAuthenticationClientException(new Xeptions.Xeption(exception.Message, exception));
            
            throw biometricAuthenticationClientException;
        }
    }
    
    /// <summary>
    /// Same translation as the overload above, for calls that return a bool.
    /// </summary>
    static async Task<bool> TryCatch(BiometricAuthenticationBoolFunction biometricAuthenticationBoolFunction)
    {
        try
        {
            return await biometricAuthenticationBoolFunction();
        }
        catch (BiometricAuthenticationValidationException biometricAuthenticationValidationException)
        {
            var biometricAuthenticationClientValidationException = new BiometricAuthenticationClientValidationException(biometricAuthenticationValidationException.InnerException as Xeptions.Xeption);
            
            throw biometricAuthenticationClientValidationException;
        }
        catch (BiometricAuthenticationDependencyValidationException biometricAuthenticationDependencyValidationException)
        {
            var biometricAuthenticationClientValidationException = new BiometricAuthenticationClientValidationException(biometricAuthenticationDependencyValidationException.InnerException as Xeptions.Xeption);
            
            throw biometricAuthenticationClientValidationException;
        }
        catch (BiometricAuthenticationDependencyException biometricAuthenticationDependencyException)
        {
            var biometricAuthenticationClientException = new BiometricAuthenticationClientException(biometricAuthenticationDependencyException.InnerException as Xeptions.Xeption);
            
            throw biometricAuthenticationClientException;
        }
        catch (BiometricAuthenticationServiceException biometricAuthenticationServiceException)
        {
            var biometricAuthenticationClientException = new BiometricAuthenticationClientException(biometricAuthenticationServiceException.InnerException as Xeptions.Xeption);
            
            throw biometricAuthenticationClientException;
        }
        catch (Exception exception)
        {
            var biometricAuthenticationClientException = new BiometricAuthenticationClientException(new Xeptions.Xeption(exception.Message, exception));
            
            throw biometricAuthenticationClientException;
        }
    }
}
