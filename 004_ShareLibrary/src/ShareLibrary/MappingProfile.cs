/*
 * Declares the AutoMapper mappings between database entity types and their DTOs. Every CreateMap
 * call here is followed by ReverseMap, so each pair can be mapped in both directions, with members
 * matched by AutoMapper's naming conventions.
 */
using AutoMapper;
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareLibrary
{
    public class MappingProfile : Profile
    {
        public MappingProfile()
        {
            #region User
            // Members are matched by name, so renaming a property on only one side stops it from
            // being copied by convention.
            CreateMap<ApplicationUser, UserDTO>().ReverseMap();
            #endregion

            CreateMap<ModifiersGroupTB, ModifiersGroupDTO>().ReverseMap();
            CreateMap<ModifierCustomTB, ModifierCustomDTO>().ReverseMap();
            CreateMap<ModifierTB, ModifierDTO>().ReverseMap();
            CreateMap<LocationTB, LocationDTO>().ReverseMap();
            CreateMap<CategoryTB, CategoryDTO>().ReverseMap();
            CreateMap<CategoryLocationTB, CategoryLocationDTO>().ReverseMap();
            CreateMap<ProductTB, ProductDTO>().ReverseMap();
            // This pair maps one DTO to another, producing the light product form from a full
            // ProductDTO and back again.
            CreateMap<ProductDTO, ProductLightDTO>().ReverseMap();
            CreateMap<SubProductTB, SubProductDTO>().ReverseMap();
            CreateMap<ProductModifiersGroupTB, ProductModifiersGroupDTO>().ReverseMap();
            CreateMap<MenuTB, MenuDTO>().ReverseMap();
            CreateMap<EventNotificationSettingsTB, EventNotificationSettingsDTO>().ReverseMap();
            CreateMap<ThemesTB, ThemesDTO>().ReverseMap();
            // The DTO is listed first here, but ReverseMap makes the entity-to-DTO direction
            // available as well.
            CreateMap<CustomerDTO, CustomerTB>().ReverseMap();
            CreateMap<OrderTB, OrderDTO>().ReverseMap();
            CreateMap<OrderTB, OrderDTOMini>().ReverseMap();
            CreateMap<OrderItemTB, OrderItemDTO>().ReverseMap();
            CreateMap<BusinessTB, BusinessDTO>().ReverseMap();
            CreateMap<UberDirectSettingsTB, UberDirectSettingsDTO>().ReverseMap();
            CreateMap<PaymentGatewaySettingsTB, PaymentGatewaySettingsDTO>().ReverseMap();
            CreateMap<ProductPromotionTB, ProductPromotionDTO>().ReverseMap();
            CreateMap<ProductPromotionItemTB, ProductPromotionItemDTO>().ReverseMap();
            CreateMap<ProductPromotionLogTB, ProductPromotionLogDTO>().ReverseMap();

        }
    }
}
