/*
 * Wraps the server's Customer API as typed async calls over the injected HttpClient, using
 * relative URLs under api/Customer. Two styles of result are used: get, get-all and delete return
 * Data only on a success status and null otherwise, search returns the caller's model on failure,
 * and the lookups by username or phone number and SaveAsync return the whole ApiResponseDTO
 * envelope whatever the status. GetPosCustomerAsync builds on GetByUserNameAsync and SaveAsync to
 * fetch a fixed customer record, creating it on first use.
 */
using Blazored.LocalStorage;
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class CustomerService : ICustomerService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Case-insensitive reading so camelCase reply keys bind to PascalCase properties; requests
        /// use default options.
        /// </summary>
        private readonly JsonSerializerOptions _options;
        private readonly ILocalStorageService localStorage;

        public CustomerService(HttpClient httpClient, ILocalStorageService localStorage)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
            this.localStorage = localStorage;
        }

        public async Task<GenericModel<CustomerDTO>?> SearchAsync(GenericModel<CustomerDTO> model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Customer/SearchAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<GenericModel<CustomerDTO>>>(content, _options);
                return result.Data;
            }

            // A failed status hands back the argument unchanged.
            return model;
        }

        public async Task<CustomerDTO?> GetAsync(Guid id)
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Customer/GetAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<CustomerDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        public async Task<ApiResponseDTO<CustomerDTO>?> GetByUserNameAsync(string username)
        {
            // The body is deserialized without checking the status, so an error reply's envelope
            // reaches the caller as well.
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Customer/GetByUserNameAsync?username={username}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            return JsonSerializer.Deserialize<ApiResponseDTO<CustomerDTO>>(content, _options);
        }

        public async Task<ApiResponseDTO<CustomerDTO>?> GetByPhoneNumberAsync(string phoneNumber)
        {
            // The phone number is escaped, so for example "+1 555" is sent as %2B1%20555 and the
            // plus sign is not read as a space.
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Customer/GetByPhoneNumberAsync?phoneNumber={Uri.EscapeDataString(phoneNumber)}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            return JsonSerializer.Deserialize<ApiResponseDTO<CustomerDTO>>(content, _options);
        }

        public async Task<CustomerDTO?> GetPosCustomerAsync()
        {
            var s = await GetByUserNameAsync("poscustomer@system.com");
            if (s.Data == null)
            {
                s.Data = new CustomerDTO();
                s.Data.Person.FirstName = "POS";
                s.Data.Person.LastName = "Customer";
                s.Data.Contact.Email = "poscustomer@system.com";
                s.Data.UserName = "poscustomer@system.com";


                // The lookup envelope is replaced by the save reply, so the Data returned below is
                // what the server saved.
                s  = await SaveAsync(s.Data);

            }

            return s.Data;

            
        }

        public async Task<List<CustomerDTO>?> GetAllAsync()
        {
            HttpResponseMessage AuthResult = await httpClient.GetAsync($"api/Customer/GetAllAsync");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<List<CustomerDTO>>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Returns the whole envelope whatever the status, so the caller can read its contents on
        /// failure too.
        /// </summary>
        public async Task<ApiResponseDTO<CustomerDTO>?> SaveAsync(CustomerDTO model)
        {
            var jsonString = JsonSerializer.Serialize(model);
            var response = new StringContent(jsonString, Encoding.UTF8, "application/json");
            HttpResponseMessage AuthResult = await httpClient.PostAsync($"api/Customer/SaveAsync", response);
            var content = await AuthResult.Content.ReadAsStringAsync();

            return JsonSerializer.Deserialize<ApiResponseDTO<CustomerDTO>>(content, _options);
        }

        public async Task<CustomerDTO?> DeleteAsync(Guid id)
        {
            // DELETE with the id in the query string; null covers failure and a reply without
            // Data.
            HttpResponseMessage AuthResult = await httpClient.DeleteAsync($"api/Customer/DeleteAsync?id={id}");
            var content = await AuthResult.Content.ReadAsStringAsync();

            if (AuthResult.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<ApiResponseDTO<CustomerDTO>>(content, _options);
                if (result?.Data != null)
                    return result.Data;
            }

            return null;
        }
    }
}
