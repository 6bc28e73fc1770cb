/*
 * Checks a cloud API reply and turns failures into exceptions. Replies not typed as a problem
 * document only get the plain status-code check. Problem documents are read as JSON, and their
 * first validation error is mapped to a specific exception type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis
{
    internal partial class CloudApiBroker : ICloudApiBroker
    {
        private async ValueTask PostRequestAsync(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            // Null when there is no Content-Type header. MediaType holds no parameters, so a
            // charset suffix still matches, but the ordinal comparison is case-sensitive.
            bool? validationProblem = response.Content.Headers.ContentType?.MediaType
                .Equals("application/problem+json", StringComparison.Ordinal);

            // A missing header or any other media type ends here: a 404 with text/html throws
            // HttpRequestException, while a 200 simply returns.
            if (!validationProblem.HasValue || !validationProblem.Value)
            {
                cancellationToken.ThrowIfCancellationRequested();
                response.EnsureSuccessStatusCode();

                return;
            }

            // Uses the broker's serializer options, and the token can cancel this read.
            HttpValidationProblem problem = await response.Content
                    .ReadFromJsonAsync<HttpValidationProblem>(this.JsonSerializerOptions, cancellationToken)
                .ConfigureAwait(false)!;

            // With an empty Errors map only the status code decides whether the method throws,
            // even though the reply was a problem document.
            if (problem.Errors.Count > 0)
            {
                // Only the first entry is used; any other keys and any further messages under this
                // key are ignored.
                KeyValuePair<string, string[]> error = problem.Errors.First();
                // The message must name a CloudValidationResponse member, or Enum.Parse throws
                // ArgumentException; an empty message array makes First throw
                // InvalidOperationException.
                var cloudValidationResponse = Enum.Parse<CloudValidationResponse>(error.Value.First());

                // Each listed response maps to one exception type; any other parsed value becomes
                // an ArgumentException.
                Exception exceptionToThrow = cloudValidationResponse switch
                {
                    CloudValidationResponse.UserAlreadyExists => new EmailAlreadyExistsException(),
                    CloudValidationResponse.EmailNotConfirmed => new EmailNotConfirmedException(),
                    CloudValidationResponse.InsufficientPermissions => new InsufficientPermissionsException(),
                    CloudValidationResponse.UserIsLockedOut => new UserLockedOutException(),
                    CloudValidationResponse.InvalidEmailOrPassword => new InvalidEmailOrPasswordException(),
                    CloudValidationResponse.CustomerNumberDoesNotExist => new InvalidCustomerNumberException(),
                    CloudValidationResponse.OldPasswordDoesNotMatchCurrentPassword => new OldPasswordDoesNotMatchCurrentPasswordException(),
                    CloudValidationResponse.NewPasswordIsSameAsOldPassword => new NewPasswordIsSameAsOldPasswordException(),
                    CloudValidationResponse.InvalidToken => new InvalidTokenException(),
                    CloudValidationResponse.RefreshTokenExpired => new RefreshTokenExpiredException(),

                    _ => new ArgumentException("Missing exception for CloudValidationResponse"),
                };

                throw exceptionToThrow;
            }

            // For example, a 400 problem document with no errors still throws HttpRequestException
            // here.
            response.EnsureSuccessStatusCode();
        }
    }
}
