/*
 * Declares the asynchronous contract for payment gateway settings and payment operations. Settings
 * calls work on PaymentGatewaySettingsDTO by id, as a full list, or as a first record, and
 * GetFirstAsync and GetFirstFullAsync are two separate variants. Operations come in an Api_ group
 * and a Device_ group. Most take an OrderPaymentModel and return it inside ApiResponseDTO, while
 * Api_CredentialsTest and Device_Disconnect return only a bool.
 */
using DBModel.DTO;
using DBModel.Models;
using DBModel;

namespace ShareServices.ClientServices;
public interface IPaymentGatewayService {
    Task<PaymentGatewaySettingsDTO> GetAsync(Guid id);
    Task<List<PaymentGatewaySettingsDTO>> GetAllAsync();
    Task<PaymentGatewaySettingsDTO> SaveAsync( PaymentGatewaySettingsDTO model );
    Task<PaymentGatewaySettingsDTO> DeleteAsync(Guid id);
    Task<PaymentGatewaySettingsDTO> GetFirstAsync();
    Task<PaymentGatewaySettingsDTO> GetFirstFullAsync();
    Task<bool> Api_CredentialsTest();
    Task<ApiResponseDTO<OrderPaymentModel>> Api_Sale(OrderPaymentModel model);
    Task<ApiResponseDTO<OrderPaymentModel>> Api_Surcharge(OrderPaymentModel model);
    Task<ApiResponseDTO<OrderPaymentModel>> Api_Refund(OrderPaymentModel model);
    Task<ApiResponseDTO<OrderPaymentModel>> Api_VoidSale(OrderPaymentModel model);
    Task<ApiResponseDTO<OrderPaymentModel>> Api_PartialRefund(OrderPaymentModel model);
    Task<ApiResponseDTO<OrderPaymentModel>> Api_Adjust(OrderPaymentModel model);
    Task<ApiResponseDTO<OrderPaymentModel>> Device_Sale(OrderPaymentModel model);
    Task<ApiResponseDTO<OrderPaymentModel>> Device_Adjust(OrderPaymentModel model);
    /// <summary>
    /// Device_Ping and Device_Disconnect take a PosTerminalSettingsTB record rather than a payment
    /// model.
    /// </summary>
    Task<ApiResponseDTO<DevicePingModelResponse>> Device_Ping(PosTerminalSettingsTB model);
    Task<bool> Device_Disconnect(PosTerminalSettingsTB model);
    /// <summary>
    /// Device_CancelSale returns a plain Task, so callers get no result value, only completion or
    /// an exception.
    /// </summary>
    Task Device_CancelSale(OrderPaymentModel model);
    Task<ApiResponseDTO<OrderPaymentModel>> Device_Refund(OrderPaymentModel model);
    Task<ApiResponseDTO<OrderPaymentModel>> Device_Void(OrderPaymentModel model);
};
